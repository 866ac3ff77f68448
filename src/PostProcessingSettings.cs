/*
 * Applies the Bloom and AmbientOcclusion player preferences to the matching effects in the
 * volume's profile, once at Start and again whenever the On...Changed methods are called, and
 * reports each applied value to GameAnalytics as a design event of 1 or 0.
 */
using Rewired;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingSettings : MonoBehaviour
{
	[SerializeField] public PostProcessVolume postProcessingVolume;

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void Start()
	{
		OnBloomChanged();
		OnAmbientOcclusionChanged();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnDestroy()
	{
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnBloomChanged()
	{
		// A stored 0 turns the effect off; any other value turns it on.
		bool enableBloom = PlayerPrefsUtils.SafeGetInt("Bloom") != 0;

		postProcessingVolume.profile.TryGetSettings(out Bloom settings);
		// Only the effect's active flag changes; its other settings in the profile are left as
		// they are.
		if (enableBloom) settings.active = true; else settings.active = false;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Client:SettingChanged:"+ GameAnalyticSettings.GamePrefix + "Bloom", enableBloom ? 1f : 0f);
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void OnAmbientOcclusionChanged()
	{
		bool enableAmbientOcclusion = PlayerPrefsUtils.SafeGetInt("AmbientOcclusion") != 0;

		postProcessingVolume.profile.TryGetSettings(out AmbientOcclusion settings);
		if (enableAmbientOcclusion) settings.active = true; else settings.active = false;

		GameAnalyticsSDK.GameAnalytics.NewDesignEvent("Client:SettingChanged:"+ GameAnalyticSettings.GamePrefix + "AmbientOcclusion", enableAmbientOcclusion ? 1f : 0f);
	}
}
