/*
 * Shows or hides a player's name text and team sprite according to a stored toggle, at start and
 * whenever the player-names event fires.
 */
using TMPro;
using UnityEngine;

public class PlayerNameSettingsUpdater : MonoBehaviour
{
    [SerializeField] public TextMeshPro playerNameText;
    [SerializeField] public SpriteRenderer playerTeam;

    public void Start()
    {
        EventSystem.current.AddListener(EVENT.TogglePlayerNamesChanged, OnPlayerNamesChanged);
        OnPlayerNamesChanged();
    }

    public void OnDestroy()
    {
        EventSystem.current.RemoveListener(EVENT.TogglePlayerNamesChanged, OnPlayerNamesChanged);
    }

    public void OnPlayerNamesChanged()
    {
        // Only a stored 1 shows them; any other value hides both.
        var showNames = PlayerPrefsUtils.SafeGetInt(PlayerPrefsKeys.TOGGLE_PLAYER_NAMES) == 1;
        playerNameText.gameObject.SetActive(showNames);
        playerTeam.enabled = showNames;
    }
}
