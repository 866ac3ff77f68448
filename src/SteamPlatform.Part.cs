using UnityEngine;

public partial class SteamPlatform : MonoBehaviour
{
    public static SteamPlatform instance;

    public void Awake()
    {
        instance = this;
    }
}
