using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    public static MusicManager instance;

    public EventReference music;

    public EventInstance musicEvent;

    public void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        musicEvent = RuntimeManager.CreateInstance(music);
    }
}
