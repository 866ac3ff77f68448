/*
 * Collects the references for a multiplayer games HUD in three inspector groups. The pre-game
 * panel has a name, a state, a timer and a fixed array of player rows. The active-game panel has a
 * scoreboard and debug info. The screens group holds the per-mode HUDs and a match-over prefab.
 * Runtime fields record the frames and a time tied to showing and closing, and the live match-over
 * instance.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class MultiplayerGamesHUD : MonoBehaviour
{
	[Header("Pre Game")]
	[SerializeField]
	public GameObject m_preGameState;
	[SerializeField]
	public TextMeshProUGUI m_gameName;
	[SerializeField]
	public TextMeshProUGUI m_gameState;
	[SerializeField]
	public TextMeshProUGUI m_timer;
	/// <summary>
	/// The array length set in the inspector bounds how many player rows can be indexed.
	/// </summary>
	[SerializeField]
	public PlayerEntry[] m_playersList;
	[Header("Game")]
	[SerializeField]
	public GameObject m_activeGame;
	[SerializeField]
	public GameObject m_activeGameDebgInfo;
	[SerializeField]
	public TextMeshProUGUI m_scoreBoard;
	[Header("Screens")]
	[SerializeField]
	public MultiplayerGamesMatchOverUI m_gameOverUIPrefab;
	/// <summary>
	/// These are the two concrete MultiplayerGameUI subclasses referenced here, each typed to its
	/// own logic class.
	/// </summary>
	[SerializeField]
	public LootWorldHUD m_lootWorld;
	[SerializeField]
	public AsteroidsHUD m_asteroids;
	public int _frameShown;
	public int _frameClosed;
	public float _timeGameOverShown;
	public bool _isShowingGameOverScreen;
	public MultiplayerGamesMatchOverUI _matchOverInstance;
	public const string READY_LOC = "2E6C2C090A0C07C5A6EDFCFD81801EFB7FC40D4B14C0B255F33E31ABBFC11E50";
	public const string GAME_START_LOC = "8B54D9943ED12D8B314CB075A4AB27695030FAD4B93AF0071646B7B29EB48F0D";
	[System.Serializable]
	public struct PlayerEntry
	{
		public GameObject parent;
		public TextMeshProUGUI nameText;
		public Image teamIcon;
		public Image readyCheck;
	}
	/// <summary>
	/// Graphic is a base class of both Image and TextMeshProUGUI, so the tint arrays can mix both
	/// kinds.
	/// </summary>
	[System.Serializable]
	public struct TeamUISetup
	{
		public GameObject GameObject;
		public Image Icon;
		public Image ScoreProgress;
		public TextMeshProUGUI ScoreLabel;
		public Graphic[] TintPrimary;
		public Graphic[] TintSecondary;
	}
}
