/*
 * Draws a screen indicator for each active laser ping. Start fills a pool of indicators keyed by
 * ping slot and hooks the laser gun's ping events: the canvas shows while a committed ping runs
 * and hides on finish or pause, and each VFX amount update redraws every slot from
 * LaserPingTool._pingInstances. UpdateVisuals pairs each ping with the indicator of the same index
 * and puts it on a ring around the container's center, in the ping's direction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerPingHUD : MonoBehaviour
{
	// ### Instance Properties ###

	[Header("Reference UI Components")]
	[SerializeField] public PingIndicatorUI _pingIndicatorPrefab;

	[SerializeField] public Canvas          _pingHUDCanvas;
	[SerializeField] public RectTransform   _indicatorContainer;

	[Header("Inspector Settings")]
	[SerializeField] public float fadeOutEndDistance;

	[SerializeField] public float fadeOutStartDistance;


	//--------------------------------------------------------------------------------
	//  Private Members
	//--------------------------------------------------------------------------------

	public Dictionary<int, PingIndicatorUI> _pingIndicatorLookup; // ping id lookup

	/// <summary>
	/// Its y is taken twice off half the container height to set the ring radius; the whole vector,
	/// scaled per axis by the ping's direction, is then added on.
	/// </summary>
	public Vector2 WorldIndicatorOffset;
	public Vector2 ScreenSpaceIndicatorOffset;


	//--------------------------------------------------------------------------------
	//  MonoBehaviour Events
	//--------------------------------------------------------------------------------

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public IEnumerator Start()
	{
		_pingIndicatorLookup = new Dictionary<int, PingIndicatorUI>();
		// Keys 0 to MAX_PING_INDICATORS - 1 match ping array indices; any later index is skipped
		// when drawing.
		for (int slot = 0; slot < LaserPingTool.MAX_PING_INDICATORS; slot++)
			_pingIndicatorLookup[slot] = Instantiate(_pingIndicatorPrefab, _indicatorContainer);

		LaserGunInfo.LaserGun.ping.onStartOrResumeCommitPing += ()     => _pingHUDCanvas.enabled = true;
		LaserGunInfo.LaserGun.ping.onFinishOrPauseCommitPing += ()     => _pingHUDCanvas.enabled = false;
		LaserGunInfo.LaserGun.ping.onPingVFXAmountUpdated    += _ => UpdateVisuals(LaserPingTool._pingInstances);

		yield return new WaitUntil(() => NetworkLibrary.IsMainGameLoaded);

		LaserGunInfo.LaserGun.ping.CommitPingPauseUpdate();
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	public void UpdateVisuals(LaserPingTool.PingVFXInstance[] pingInstances)
	{
		for (var index = 0; index < pingInstances.Length; index++) {
			var pingVfxInstance = pingInstances[index];

			if (!_pingIndicatorLookup.ContainsKey(index)) continue;

			PingIndicatorUI indicator = _pingIndicatorLookup[index];
			indicator.gameObject.SetActive(pingVfxInstance.active);
			if (!pingVfxInstance.active) continue;

			// calc the distance from ping pos to player
			var distance =
				Vector3.Distance(pingVfxInstance.targetPosition,
								 Player.instance.transform.position);

			// The value passed on as remaining is 1 - percentGone, which equals lifetime /
			// duration: for duration 10 and lifetime 4, percentGone is 0.6 and the indicator gets
			// 0.4.
			var percentGone = (pingVfxInstance.duration - pingVfxInstance.lifetime) / pingVfxInstance.duration;

			indicator.Set(pingVfxInstance.ownerDisplayName, pingVfxInstance.targetName,
						  pingVfxInstance.targetIcon, distance, 1 - percentGone, pingVfxInstance.uiColor);

			var   pingPosParentPos = _indicatorContainer.InverseTransformPoint(pingVfxInstance.targetPosition);
			Vector2 scaledPos       = pingPosParentPos;

			var distToEdge     = (_indicatorContainer.rect.height / 2f) - WorldIndicatorOffset.y;
			var distanceLookup = Vector3.Distance(scaledPos, Vector2.zero) / distToEdge;

			var distRatio     = distToEdge / Vector2.Distance(scaledPos, Vector2.zero);
			var distToMoveAlong     = ((distToEdge - WorldIndicatorOffset.y) * distanceLookup);
			// For any nonzero position the two ratios cancel, leaving the intercept at radius
			// distToEdge - WorldIndicatorOffset.y along the ping's direction: height 600 and
			// offset y 50 give distToEdge 250, and a ping at (300, 400) gives distanceLookup 2,
			// distRatio 0.5 and intercept (120, 160).
			var indicatorIntercept = (scaledPos.normalized * distToMoveAlong) * distRatio;

			// Continuing the example, direction (0.6, 0.8) times offset (0, 50) adds (0, 40),
			// giving (120, 200).
			indicator.RectXfm.anchoredPosition = indicatorIntercept + (scaledPos.normalized * WorldIndicatorOffset);
		}
	}

}
