/*
 * Defines the per-match rule object that each game mode derives from. It has lifecycle hooks for
 * create, start and end, a per-frame Update, shot handling, gun cooldown scaling, and conversion
 * of mode-specific state to and from a string. CanEndGame wraps the mode's own
 * CanEnd_Implementation and turns a positive answer into a result and a winning team.
 */
using UnityEngine;

public abstract partial class MultiplayerGameLogic
{
  public bool CanEndGame(MultiplayerGameState gameState, float timer, out MultiplayerGameState.EGameResult gameResult, out EMultiplayerTeam winningTeam)
  {
    // Both out values stay None whenever the mode reports that the game cannot end yet.
    gameResult = MultiplayerGameState.EGameResult.None;
    winningTeam = EMultiplayerTeam.None;

    if (!CanEnd_Implementation(gameState, out var winningTeamTemp))
    {
      // In case another game logic controls determining the end time, interrupt results
      gameState._lastGameResult.Result = MultiplayerGameState.EGameResult.None;
      return false;
    }

    // A single player in the match is reported as a Defeat and any other player count as a
    // Victory, so a solo run ends as a defeat.
    gameResult = gameState.GetNumberOfPlayersInMatch() == 1 ? MultiplayerGameState.EGameResult.Defeat : MultiplayerGameState.EGameResult.Victory;
    winningTeam = winningTeamTemp;

    return true;
  }

  public abstract void OnGameCreate(MultiplayerGameData abstractData, MultiplayerGameInfo info);
  public abstract void OnGameStart(MultiplayerGameData abstractData, MultiplayerGameInfo info);
  public abstract void OnGameEnded(MultiplayerGameData abstractData);
  public abstract void Update(MultiplayerGameState gameState, float dt);
  
  // Called on the pad we hit, but not on our own pad
  public abstract void OnShotHitPlayer(MultiplayerGameState gameState, ShootInfo shootInfo, ref MultiplayerGameState.PlayerState shooter, ref MultiplayerGameState.PlayerState target);
  public abstract bool DoesShotCount(MultiplayerGameState gameState, ShootInfo shootInfo);
  public abstract bool DoesShotCountAsHit(MultiplayerGameState gameState, ShootInfo shootInfo);
  public abstract bool IsRaycastOnValidTarget(MultiplayerGameState gameState, RaycastHit raycastHit, NetworkedPlayer networkedPlayerHit);
  public abstract void OnShotHitObject(MultiplayerGameState gameState, ShootInfo shootInfo, ref MultiplayerGameState.PlayerState shooter);

  public abstract bool CanEnd_Implementation(MultiplayerGameState gameState, out EMultiplayerTeam winningTeam);

  public abstract float GetLaserGunCooldownMultiplier();

  public abstract string GetCustomGameStateData();
  public abstract void FromCustomGameStateData(string state);
}
