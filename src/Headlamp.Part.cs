/*
 * Adds a serialized FMODAudioSource field for the toggle sound to the partial Headlamp class.
 */
using UnityEngine;

public partial class Headlamp
{
    [SerializeField]
    public FMODAudioSource toggleSoundParams;
}
