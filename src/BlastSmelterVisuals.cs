/*
 * Visuals for the blast smelter; cleanup destroys only the idle audio source, then this object.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

public class BlastSmelterVisuals : MachineVisuals<BlastSmelterInstance, BlastSmelterDefinition>
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void HandleCleanup()
    {
        idleAudio.Destroy();
        Destroy(this);
    }
}
