/*
 * Holds the designer-set configuration shared by every multiplayer game mode: menu text and image,
 * ready-state timing, start countdown, an optional duration cap, a solo-play flag, a fog profile
 * override and match audio. Each subclass supplies its runtime logic object, a check on whether a
 * game can be created, and a check on whether a given nexus is usable.
 */
using UnityEngine;

public abstract partial class MultiplayerGameData : UniqueIdScriptableObject
{
	[Header("General Settings")]
	
	[Tooltip("How the game is called (shown to players)")]
	public string DisplayName;
	
	[Tooltip("A short description of the game (shown to players)")]
	[TextArea(3, 10)]
	public string DisplayInfo;
	
	[Tooltip("Whether to show this in the nexus menu")]
	public bool ShowInNexusMenu;
	
	[Tooltip("How the game shown in the Nexus UI selection button")]
	public string ButtonDisplayName;
	
	[Tooltip("Image to show in the Nexus Menu UI")]
	public Sprite UIImage;
	
	[Tooltip("How long to wait in the Ready state before starting or cancelling the game")]
	public float ReadyStateDuration;
	
	[Tooltip("Once everyone is ready, or enough players are ready and Ready State Duration has passed, this is the countdown before the game starts")]
	public float StartGameCountdown;
	
	[Tooltip("How long (in seconds) before the game automatically ends.\nDoesn't do anything if left at 0.")]
	public int MaxGameDuration;
	
	[Tooltip("Whether one player can start this game alone")]
	public bool CanBePlayedAlone;
	
	[Tooltip("If set - will override the game's default Main Profile")]
	public FogProfile CustomFogProfile;
	
	[Tooltip("Audio to play during the match")]
	public FMODAudioSource MatchAudio;
	
	//utils
	public bool CanStartGame(float timer, int readyPlayers, int totalPlayersCount)
	{
		// Both conditions must hold: solo play is allowed or at least two players are ready, and
		// either the ready timer has passed ReadyStateDuration or every player is ready. Example:
		// with CanBePlayedAlone false, 2 of 4 ready and a timer of 12 against a duration of 10,
		// the game can start; with 1 of 4 ready it cannot, whatever the timer.
		return (CanBePlayedAlone || readyPlayers > 1) && (timer > ReadyStateDuration || readyPlayers == totalPlayersCount);
	}

	public abstract MultiplayerGameLogic GetRuntimeState();
	
	public abstract bool CanCreateGame(out string errorMessage);

	public abstract bool IsNexusValidForGame(ref NexusInstance nexusInstance);
}
