using UnityEngine;

public class Game
{
    public static readonly Game instance = new Game();

    public float renderDeltaTime => Time.deltaTime;
}
