using UnityEngine;

public partial class FlowManager
{
	public const int PublicBetaMinSaveVer = SaveState.SaveStateVersion;
	public const bool PublicBetaModRequirement = true;

	public MultiplayerManager _multiplayerManager;

	public GameObject CatSounds;
	public GameObject VoiceSounds;
}
