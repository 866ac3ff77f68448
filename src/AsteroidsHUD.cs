/*
 * Holds the inspector references and runtime collections for an asteroids-mode multiplayer HUD. It
 * derives from the generic game UI base bound to MultiplayerGameLogicAsteroids, so its partial
 * class must implement that base's start, end and visuals callbacks. The fields are grouped by
 * inspector headers: score text, asteroid indicators, wave labels, nexus heart sprites, and
 * floating score-label templates with their timing and animation curves. Two nested structs bundle
 * the components kept for each indicator and each score label.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class AsteroidsHUD : MultiplayerGameUI<MultiplayerGameLogicAsteroids>
{
	/// <summary>
	/// Both constants carry one {0} format placeholder; formatting LOC_WAVE_NAME with 3 gives "Wave
	/// 3".
	/// </summary>
	public const string LOC_NEXT_WAVE_STARTING_MESSAGE = "Next Wave Starting In... {0}";
	public const string LOC_WAVE_NAME = "Wave {0}";
	[SerializeField]
	public TextMeshProUGUI m_asteroidsScore;
	[Header("Asteroid Indicators")]
	[SerializeField]
	public GameObject m_asteroidHUDIndicator;
	[SerializeField]
	public Color m_colourWhenCloseToNexus;
	[SerializeField]
	public float m_timeToHitNexusToConsiderClose;
	[Header("Wave")]
	[SerializeField]
	public TextMeshProUGUI m_asteroidsWaveName;
	[SerializeField]
	public TextMeshProUGUI m_asteroidsWaveCountdown;
	[SerializeField]
	public TextMeshProUGUI m_nextWaveCountdown;
	[Header("Nexus Health")]
	[SerializeField]
	public GameObject m_nexusHeartTemplate;
	[SerializeField]
	public Sprite m_heartFull;
	[SerializeField]
	public Sprite m_heartHalf;
	[SerializeField]
	public Sprite m_heartEmpty;
	[Header("Asteroid Score")]
	[SerializeField]
	public TextMeshProUGUI m_asteroidScoreLocalTemplate;
	[SerializeField]
	public TextMeshProUGUI m_asteroidScoreOthersTemplate;
	[SerializeField]
	public float m_asteroidScoreUpOffset;
	[SerializeField]
	public float m_asteroidScoreAnimationDuration;
	[SerializeField]
	public AnimationCurve m_asteroidScoreOpacityCurve;
	[SerializeField]
	public AnimationCurve m_asteroidScorePositionCurve;
	/// <summary>
	/// Each entry keeps a heart's GameObject together with its Image, so both are reached from one
	/// list element.
	/// </summary>
	public List<(GameObject, Image)> _nexusHearts;
	public Dictionary<int, AsteroidIndicatorInstance> _asteroidIndicators;
	public List<AsteroidScoreInstance> _asteroidScores;
	public HashSet<int> _asteroidsActiveThisFrame;
	public HashSet<int> _asteroidsActiveLastFrame;
	public Color _defaultAsteroidIndicatorColour;
	/// <summary>
	/// This is a value type, so reading an entry from the dictionary copies the struct, but its two
	/// fields are references, so changes made through them still reach the same UI objects.
	/// </summary>
	public struct AsteroidIndicatorInstance
	{
		public RectTransform RectTransform;
		public Image Image;
	}
	/// <summary>
	/// This is also a value type: a List indexer returns a copy, so a changed StartPosition or
	/// TimeCreated must be written back into the list to persist.
	/// </summary>
	public struct AsteroidScoreInstance
	{
		public RectTransform RectTransform;
		public TextMeshProUGUI TextLabel;
		public Vector3 StartPosition;
		public float TimeCreated;
	}
}
