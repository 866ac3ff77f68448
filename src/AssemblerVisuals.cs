/*
 * Holds the assembler's scene references, particle proxies and audio sources. It also holds the
 * frame numbers on the 235-frame crafting animation at which AssemblerDefinition.UpdateAnims
 * triggers the arm sounds. Cleanup destroys the audio sources before the object itself.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class AssemblerVisuals : MachineVisuals<AssemblerInstance, AssemblerDefinition>
{
    [Space(10)] [SerializeField] public Transform resAnimXfm;
    [SerializeField] public int resAnimMatrixIndex;
    [SerializeField] public MachineParticleProxy[] laserParticles;
    [SerializeField] public MachineParticleProxy[] quenchParticles;
    [SerializeField] public int[] laserParticleIndices;
    [SerializeField] public int[] quenchParticleIndices;

    /// <summary>
    /// Thresholds are compared against round(235 × progress); frame 1 fires the extend sound almost
    /// as soon as a cycle starts.
    /// </summary>
    public const int armExtendSoundFrame = 1;
    public const int armRetractSoundFrame = 166;
    public const int startLasersFrame = 40;
    public const int endLasersFrame = 165;
    public const int quenchFrame = 225;

    #region AUDIO SOURCES
    [SerializeField] public FMODAudioSource pressAudio;
    [SerializeField] public FMODAudioSource armExtendAudio;
    [SerializeField] public FMODAudioSource armRetractAudio;
    [SerializeField] public FMODAudioSource laserAudio;
    #endregion

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void CopyAudio(ref MachineFMODSource[] audioSources)
    {
        // Only the idle source is listed as looping; the press, arm and laser sources are left out
        // of this list.
        loopingAudioSources = new List<FMODAudioSource>()
        {
            idleAudio
        };
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleCleanup()
    {
        pressAudio.Destroy();
        idleAudio.Destroy();
        armExtendAudio.Destroy();
        armRetractAudio.Destroy();
        laserAudio.Destroy();
        Destroy(this);
    }
}
