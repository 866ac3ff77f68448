using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

// Holds a collection of audio sources for easy play/stop functionality
public class AudioCollection : MonoBehaviour
{
    [SerializeField]
    public List<AudioSource> audioSources;
    public List<float> maxVolumes;
}
