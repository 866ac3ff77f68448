/*
 * Abstract base for per-mode HUDs, typed by their game-logic class; subclasses implement the
 * start, end and visuals callbacks, and each callback receives the shared game state and the typed
 * logic.
 */
using UnityEngine;

public abstract class MultiplayerGameUI<T> : MonoBehaviour where T : MultiplayerGameLogic
{
	[SerializeField]
	public RectTransform m_systemLogTopOffset;
	public abstract void OnGameStarted(MultiplayerGameState gameState, T logic);
	public abstract void OnGameEnded(MultiplayerGameState gameState, T logic);
	public abstract void UpdateVisuals(MultiplayerGameState gameState, T logic);
}
