/*
 * Builds, on first read of runtimeVisuals, one cached RuntimeVisuals holding the arm extend and
 * retract audio sources, each taken from audioSources with its AssemblerAudioSrcs value as the
 * index.
 */
using System;

public partial class AssemblerDefinition
{
    public class RuntimeVisuals
    {
        public MachineFMODSource armExtendAudio;
        public MachineFMODSource armRetractAudio;
    }

    [NonSerialized] RuntimeVisuals _runtimeVisuals;

    public RuntimeVisuals runtimeVisuals => _runtimeVisuals ??= new RuntimeVisuals
    {
        armExtendAudio = GetAudioSource(AssemblerAudioSrcs.ArmExtend),
        armRetractAudio = GetAudioSource(AssemblerAudioSrcs.ArmRetract)
    };

    public MachineFMODSource GetAudioSource(AssemblerAudioSrcs source)
    {
        // A null audioSources, or an enum value at or past its length, gives null instead of
        // throwing.
        return audioSources != null && (int)source < audioSources.Length ? audioSources[(int)source] : null;
    }
}
