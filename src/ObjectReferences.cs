/*
 * Publishes a scene-wide static reference on Awake and, on Start, replaces any existing
 * GPUI_Manager with a freshly initialized one before it loads conveyor resource data.
 */
using GPUInstancer;
using UnityEngine;

public class ObjectReferences : MonoBehaviour
{
    public static ObjectReferences instance;

    public GPUInstancerPrefabManager gpuiPrefabManager;
    public GPUInstancerPrefabManager gpuiMapPrefabManager;
    public GPUInstancerPrefabPrototype convResMapMarker;

    public void Awake()
    {
        instance = this;
    }

    public void Start()
    {
        // Any previous manager is disposed first, so only the new one stays live.
        GPUI_Manager.instance?.Dispose();
        new GPUI_Manager().Init();
        GPUI_Manager.instance.InitConveyorResData();
    }
}
