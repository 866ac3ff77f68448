using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.Rendering;

public class HvcMeshManager {
    public Dictionary<uint, BezierCableMesh> meshes;

    public Queue<BezierCableMesh> unused;
    public BezierCableMesh prefab;
    public Material[] defaultCableMaterials;
    public Material[] eraseCableMaterials;

    public static HvcMeshManager instance;

    public static void Setup(HighVoltageCableDefinition railDef) {
        if (instance == null) {
            instance = new HvcMeshManager {
                meshes = new Dictionary<uint, BezierCableMesh>(),
                unused = new Queue<BezierCableMesh>(),
                prefab = railDef.visualsPrefab.cableMeshPrefab,
                defaultCableMaterials = railDef.visualsPrefab.defaultCableMaterials,
                eraseCableMaterials =  railDef.visualsPrefab.eraseCableMaterials
            };
        }
    }

    //need a way to hide mesh when curvy fxs renderer takes over
    public void HideMesh(uint id) {
        if (!this.meshes.ContainsKey(id)) {
            Setup(null);
            return;
        }
#if UNITY_EDITOR
        if (!meshes[id]) {
            meshes[id] = MirrorExtensions.FindGameObject(id).GetComponent<StreamableHighVoltageCable>().cloneCableMesh;
        }
#endif
        if (this.meshes[id] && this.meshes[id].gameObject.activeSelf)
            this.meshes[id].Hide(true);
    }

    public void SetMaterialForCableMesh(bool isErasing, uint id) {
        if (!this.meshes.TryGetValue(id, out var value))
            return;

        // if material shouldnt change, dont
        if (isErasing) {
            if (value.targetRenderer.sharedMaterial != eraseCableMaterials[0])
                value.targetRenderer.material = eraseCableMaterials[0];
        } else if (value.targetRenderer.sharedMaterial != defaultCableMaterials[0])
            value.targetRenderer.material = defaultCableMaterials[0];
    }

    public BezierCableMesh GetMesh(ref HighVoltageCableInstance inst, bool isErasing = false) {
        if (!this.meshes.TryGetValue(inst.commonInfo.myMachineId, out var mesh)) {
            mesh = Object.Instantiate(this.prefab);
            mesh.transform.parent = VisualMachineManager.instance.GetManagerForMachine<HighVoltageCableDefinition, HighVoltageCableInstance>().rendererTransform;   

            this.InitMesh(ref inst, mesh);
            mesh.gameObject.name = $"{inst.myDef.visualsPrefab.name}_IntChild";

            this.meshes.Add(inst.commonInfo.myMachineId, mesh);
        } else {
            if (!mesh) {
                mesh = NetworkClient.spawned[inst.commonInfo.myMachineId].gameObject.GetComponent<StreamableHighVoltageCable>().cloneCableMesh;
                
                this.InitMesh(ref inst, mesh);

                this.meshes[inst.commonInfo.myMachineId] = mesh;
            } else
                if (mesh.isIdle)
                    return null;
        }
            

        {
            if (!isErasing) {
                mesh.targetRenderer.shadowCastingMode = ShadowCastingMode.On;
                if (mesh.targetRenderer.sharedMaterial != this.defaultCableMaterials[0])
                    mesh.targetRenderer.sharedMaterial = this.defaultCableMaterials[0];
            }
            else {
                mesh.targetRenderer.shadowCastingMode = ShadowCastingMode.Off;
                if (mesh.targetRenderer.sharedMaterial != this.eraseCableMaterials[0])
                    mesh.targetRenderer.sharedMaterial = this.eraseCableMaterials[0];
            }
                
            this.meshes[inst.commonInfo.myMachineId] = mesh;
        }

        return mesh;
    }

    public void InitMesh(ref HighVoltageCableInstance inst, BezierCableMesh cableMesh) {
        switch (inst.funcStruct.updateMatricesFunc.Method.Name) {
            case "GetEndSplitterCableWorldMatrices":
            case "GetCableEndPosToSplitterMeshMatrices":
                cableMesh.Set(inst.gridInfo.PeekOrientationMatrix().GetPosition(), this.eraseCableMaterials[0].HasColor("_TintColor"));
                break;
            default:
                cableMesh.Set(inst.gridInfo.PeekOrientationMatrix().GetPosition(), this.eraseCableMaterials[0].HasColor("_TintColor"), 
                    inst.gridInfo.endPos);
                break;
        }
    }

    public static void ClearAndDestroy() {
        instance = null;
    }

    public void EraseForInstance(uint id) {
        if (this.meshes.TryGetValue(id, out var value))
            value.OnRecycle();
    }
}
