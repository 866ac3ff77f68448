using UnityEngine;

public class StreamedHologramData
{
    public BuilderInfo builderInfo;
    public GridInfo gridInfo;
    public GenericMachineInstanceRef machineRef;
    public GameObject hologramGO;
    public bool isErase;
}
