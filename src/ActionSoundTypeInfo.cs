/*
 * Serializable pairing of a player action and sound type with an audio event.
 */
using System;
using Zengineer.RFLib.Utils;

[Serializable]
public class ActionSoundTypeInfo
{
    public PlayerAction _action;
    public SoundType _soundType;
    public FMODAudioSource _event;
}
