using FMODUnity;
using UnityEngine;
using static HighVoltageCableDefinition;

public class HighVoltageCableVisuals : MachineVisuals<HighVoltageCableInstance, HighVoltageCableDefinition> {
    public Transform startPtXfm, endPtXfm;
    //start plug and end plug are part of the model prefab.
    // Since cables are GPUI'd we need to have a consistent
    // spot to spawn them from for sim consistency reasons
    [Space(10f)]
    public Material[] defaultCableMaterials;  //cable mesh fx need to be seperate index of material since it needs a unique shader properties
    public Material[] eraseCableMaterials;
    [Space(10f)]
    public BezierCableMesh cableMeshPrefab;
    [Header("Audio")]
    [SerializeField] public FMODAudioSource endPtActiveAudio;

    public int startConnIndex, endConnIndex;

    public override StreamedHologramData GenerateHologramData(ref StreamedMachineData<HighVoltageCableInstance, HighVoltageCableDefinition> visData) {
        var worldMatrices = visData.worldMatrices;

        // The body is shrunk by 0.1% and the cable grown slightly (1% in height) so hologram
        // surfaces do not z-fight with real geometry.
        Matrix4x4 hologramScaleMatrix = Matrix4x4.Scale(new Vector3(0.999f, 0.999f, 0.999f));

        // A 0.01 upward lift also keeps the hologram off the surface it rests on.
        Matrix4x4 tempMatrix = Matrix4x4.TRS(visData.bodyMatrix + new Vector3(0.0f, 0.01f, 0.0f), Quaternion.identity, Vector3.one);
        worldMatrices[0] = tempMatrix * hologramScaleMatrix;

        hologramScaleMatrix = Matrix4x4.Scale(new Vector3(1.001f, 1.01f, 1.001f));

        // Only slot 1 gets the scale nudge; slots 2 and 3 use the same half-size transform without
        // it.
        tempMatrix = Matrix4x4.TRS(visData.cableMatrix + new Vector3(0.0f, 0.01f, 0.0f), Quaternion.identity, Vector3.one * 0.5f);
        worldMatrices[1] = tempMatrix * hologramScaleMatrix;

        tempMatrix = Matrix4x4.TRS(visData.cableMatrix + new Vector3(0.0f, 0.01f, 0.0f), Quaternion.identity, Vector3.one * 0.5f);
        worldMatrices[2] = tempMatrix;

        tempMatrix = Matrix4x4.TRS(visData.cableMatrix + new Vector3(0.0f, 0.01f, 0.0f), Quaternion.identity, Vector3.one * 0.5f);
        worldMatrices[3] = tempMatrix;

        return new StreamedHologramData {
            bodyMatrix = { matrix = visData.bodyMatrix },
            startPlugMatrix = { matrix = visData.startPlugMatrix },
            endPlugMatrix = { matrix = visData.endPlugMatrix },
            worldMatrices = worldMatrices
        };
    }

    public override void CopyAudio(ref MachineFMODSource[] audioSources) {
        // CopyAudio runs twice before audio source 2 is read as the end-point audio. This only
        // happens when at least three sources exist.
        base.CopyAudio(ref audioSources);
        base.CopyAudio(ref audioSources);
        if (this.audioSources.Length >= 3)
            this.endPtActiveAudio = (FMODAudioSource)this.audioSources[2];
    }
}
