/*
 * Process-wide holder for the console cheats component, created on demand on a GameObject that
 * survives scene loads.
 */
using UnityEngine;

public class SOAPI : MonoBehaviour
{
    public static SOAPI _game;

    public PlayerConsoleCheats terminalCheats;

    public static SOAPI game
    {
        get
        {
            if (_game == null)
            {
                GameObject holder = new GameObject("SOAPI");
                DontDestroyOnLoad(holder);
                // AddComponent runs Awake at once, which sets _game and adds the cheats component
                // before this assignment.
                _game = holder.AddComponent<SOAPI>();
            }
            return _game;
        }
    }

    public void Awake()
    {
        _game = this;
        if (terminalCheats == null)
            terminalCheats = gameObject.AddComponent<PlayerConsoleCheats>();
    }
}
