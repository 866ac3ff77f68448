/*
 * Singleton with a local-multiplayer flag, the main player's props, and renderDeltaTime read from
 * Unity's Time.deltaTime.
 */
using UnityEngine;

public class Game
{
    public static readonly Game instance = new Game();

    public static bool isLocalMultiplayer;

    public static PlayerSetProps main_player = new PlayerSetProps();

    public float renderDeltaTime => Time.deltaTime;
}
