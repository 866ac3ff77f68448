/*
 * Displays one team in the multiplayer score panel. InitTeam shows the local-player indicator when
 * the viewer belongs to the team, and UpdateVisuals writes the score as plain integer text.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMultiplayerGamesTeam : MonoBehaviour
{
    [SerializeField] public Image icon;
    [SerializeField] public Image scoreProgress;
    [SerializeField] public TextMeshProUGUI scoreLabel;
    [SerializeField] public GameObject localPlayerTeamIndicator;
    [SerializeField] public RectTransform progressBarEndNotch;

    /// <summary>
    /// The tint arrays start empty rather than null, so code that loops over them needs no null
    /// check.
    /// </summary>
    [SerializeField] public Graphic[] tintPrimary = Array.Empty<Graphic>();
    [SerializeField] public Graphic[] tintSecondary = Array.Empty<Graphic>();
    [SerializeField] public Graphic[] tintUI = Array.Empty<Graphic>();

    public void InitTeam(EMultiplayerTeam team, bool isLocalPlayerTeam)
    {
        // if local player is member of this team, show "human" indicator
        localPlayerTeamIndicator.SetActive(isLocalPlayerTeam);
    }

    public void UpdateVisuals(MultiplayerGameLoot data, int score)
    {
        scoreLabel.text = score.ToString();
    }
}
