using UnityEngine;

public class MachineVisuals<T, V> : MonoBehaviour where T : struct, IMachineInstance<T, V> where V : MachineDefinition<T, V>
{
    public MachineFMODSource[] audioSources;
    public GenericMachineInstanceRef instanceRef;

    public virtual void CopyAudio(ref MachineFMODSource[] audioSources)
    {
        this.audioSources = audioSources == null ? new MachineFMODSource[0] : (MachineFMODSource[])audioSources.Clone();
    }

    public virtual void HandleCleanup()
    {
        Destroy(this);
    }

    public GenericMachineInstanceRef GetSafeVisualInstMachineRef()
    {
        return instanceRef.isValid ? instanceRef : GenericMachineInstanceRef.Null;
    }
}
