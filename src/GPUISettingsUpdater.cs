/*
 * Syncs the prefab manager's LOD transition mode with a stored preference, at start and on each
 * settings-refresh event.
 */
using UnityEngine;
using GPUInstancer;

public class GPUISettingsUpdater : MonoBehaviour
{
    public GPUInstancerPrefabManager manager;

    public void Start()
    {
        EventSystem.current.AddListener(EVENT.RefreshSettings, OnLODDitheringSettingChanged);
        OnLODDitheringSettingChanged();
    }

    public void OnDestroy()
    {
        EventSystem.current.RemoveListener(EVENT.RefreshSettings, OnLODDitheringSettingChanged);
    }

    public void OnLODDitheringSettingChanged()
    {
        var val = PlayerPrefsUtils.SafeGetInt(PlayerPrefsKeys.VTBG_LODDITHERING, 0);
        // Only a stored 1 enables fading; any other value, such as 0, turns transitions off.
        manager.transitionType = val == 1 ? TransitionType.FadeTransition : TransitionType.DoNotTransition;
    }
}
