/*
 * Scene singleton that plays UI sounds as FMOD one-shots through AudioManager.
 */
using FMODUnity;
using UnityEngine;

public class UISoundPlayer : MonoBehaviour
{
    public static UISoundPlayer instance;

    public EventReference confirmClip;

    public void Awake()
    {
        instance = this;
    }

    public void Play(EventReference clip)
    {
        AudioManager.TryPlayOneShot(clip);
    }
}
