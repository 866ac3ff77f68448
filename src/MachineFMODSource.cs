/*
 * Serializable FMOD event with a position; PlayOneShot fires the event once at that position.
 */
using System;
using FMODUnity;
using UnityEngine;

[Serializable]
public partial class MachineFMODSource
{
    public EventReference eventReference;
    public Vector3 position;

    public void PlayOneShot()
    {
        RuntimeManager.PlayOneShot(eventReference, position);
    }
}
