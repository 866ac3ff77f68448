/*
 * Shows the end-of-match panel. Show activates the panel, runs the one-time Init, and dispatches
 * on the concrete match logic type to the asteroids or loot end-state display. Stat rows are made
 * by cloning a hidden template row that carries a GameSettingsUIItem; each clone gets a throwaway
 * GameModeItem whose display template is the stat's value. ClearStats removes every clone but
 * keeps the template.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class MultiplayerGamesMatchOverUI : MonoBehaviour
{
    public const string LOC_STAT_TOTAL_TIME = "Total Time:";
    public const string LOC_STAT_POINTS = "Points:";
    public const string LOC_STAT_TEAM_POINTS = "Team Points:";
    public const string LOC_STAT_PLAYER_POINTS = "Your Points:";
    public const string LOC_STAT_SHOTS = "Shots:";
    public const string LOC_STAT_HITS = "Hits:";
    public const string LOC_STAT_ACCURACY = "Accuracy:";
    public const string LOC_STAT_DEATHS = "Respawns:";

    [SerializeField] public GameObject m_matchEndLoot;
    [SerializeField] public GameObject m_matchEndAsteroids;

    [Header ("Loot World")]
    [SerializeField] public GameObject m_playerTeamWon;
    [SerializeField] public GameObject m_playerTeamLost;
    [SerializeField] public GameObject m_noWinnersOnlyLosers;
    [SerializeField] public GameObject m_winningTeamLabel;
    [SerializeField] public Image[] m_winningTeamIcons;
    [SerializeField] public Color m_tintColourWhenNoWinner;
    [SerializeField] public Graphic[] m_winningTeamTintPrimary;

    [Header("Stats")]
    [SerializeField] public Transform m_statsParent;
    [SerializeField] public GameObject m_statRowTemplate;

    public bool _didInit;

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show(MultiplayerGameState instance, MultiplayerGameLogic runtimeLogic)
    {
        gameObject.SetActive(true);

        if (!_didInit)
            Init();

        // Any other logic type leaves the panel shown without applying either end state.
        switch(runtimeLogic)
        {
            case MultiplayerGameLogicAsteroids asteroidsGame:
                ShowAsteroidsEndState(instance, asteroidsGame);
                break;
            case MultiplayerGameLogicLoot lootWorld:
                ShowLootWorldEndState(instance, lootWorld);
                break;
        }
    }

    public void Init()
    {
        if (_didInit)
            return;

        // The template is hidden once so it never appears as a row itself; each clone is activated
        // separately in AddStatRow.
        m_statRowTemplate.SetActive(false);

        _didInit = true;
    }

    public void ClearStats()
    {
        // The loop runs backwards because DestroyImmediate removes a child at once, which would
        // shift later indices in a forward loop.
        for (int i = m_statsParent.childCount - 1; i >= 0; i--)
        {
            if (m_statsParent.GetChild(i).gameObject != m_statRowTemplate)
                DestroyImmediate(m_statsParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Each stat is shown by reusing a settings item with no menu; the value is shown through the
    /// item's display template in place of the slider's number.
    /// </summary>
    public void AddStatRow(string label, string value)
    {
        GameObject go = Instantiate(m_statRowTemplate, m_statsParent, false);
        go.SetActive(true);
        go.name = "Stat Row: " + label;
        // A null menu works here because IsInteractable is not set on the clone. As a result,
        // UpdateVisualState skips every _menu access and GetDefaultValue returns the item's
        // DefaultValue.
        go.GetComponent<GameSettingsUIItem>().SetItem(null, new GameModeItem() {
            DisplayName = label,
            ControlType = EGameModeSettingControlType.Slider,
            DefaultValue = 0,
            ValueFormat = EGameModeSettingValueFormat.Number,
            SliderDisplayValueOverride = value,
        });

        // SetItem does not apply tints or the value label, so the visual state is refreshed
        // explicitly.
        go.GetComponent<GameSettingsUIItem>().UpdateVisualState();
    }
}
