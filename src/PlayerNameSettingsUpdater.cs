using TMPro;
using UnityEngine;

public class PlayerNameSettingsUpdater : MonoBehaviour
{
    [SerializeField] public TextMeshPro playerNameText;
    [SerializeField] public SpriteRenderer playerTeam;

    public void Start()
    {
        // Applies the current preference at start; later changes come in through the event.
        EventManager.StartListening(GameEvents.TOGGLE_PLAYER_NAMES_CHANGED, OnPlayerNamesChanged);
        OnPlayerNamesChanged();
    }

    public void OnDestroy()
    {
        EventManager.StopListening(GameEvents.TOGGLE_PLAYER_NAMES_CHANGED, OnPlayerNamesChanged);
    }

    public void OnPlayerNamesChanged()
    {
        // Name text and team sprite show only when the stored value is exactly 1.
        var showNames = PlayerPrefsUtils.SafeGetInt(PlayerPrefsKeys.TOGGLE_PLAYER_NAMES) == 1;
        playerNameText.gameObject.SetActive(showNames);
        playerTeam.enabled = showNames;
    }
}
