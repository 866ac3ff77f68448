/*
 * Holds the inspector references for a loot-mode multiplayer HUD: nexus-looting indicators, a fill
 * image for looting progress, player health and shield text, and per-team UI widgets with a
 * team-keyed map.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class LootWorldHUD : MultiplayerGameUI<MultiplayerGameLogicLoot>
{
	[SerializeField]
	public GameObject m_playerLootingNexusIndicator;
	[SerializeField]
	public GameObject m_vsIndicator;
	[SerializeField]
	public Image m_nexusLootProgress;
	[SerializeField]
	public TextMeshProUGUI m_playerHealth;
	[SerializeField]
	public TextMeshProUGUI m_playerShield;
	[SerializeField]
	public UIMultiplayerGamesTeam[] m_uiTeams;
	public Dictionary<EMultiplayerTeam, UIMultiplayerGamesTeam> _uiTeamsMap;
}
