/*
 * While the player is in player context and holding interact or alt, casts rays from the camera
 * each LateUpdate to work out what is being looked at: a voxel, a destructible, a scannable, a
 * machine or a frobbable object. GetInspectorContext clears the shared inspectorHitContext, runs a
 * short voxel ray and a longer general ray, then applies an ordered series of overrides that keep
 * or drop each category by distance and by what is in front. The hit GameObject is handed to
 * InspectorUI for its icon, and the context's TryGet methods read the result with fixed priority
 * orders. GetHitVoxelCoord reuses the cached voxel coordinate when one was recorded, otherwise it
 * casts a fresh ray.
 */
using UnityEngine;

public class PlayerInspector : MonoBehaviour
{
    /// <summary>
    /// Origin and forward direction of every ray cast in this class.
    /// </summary>
    [SerializeField] public Transform playerCamera;
    [SerializeField] public LayerMask collisionLayers;
    /// <summary>
    /// Range of the first (voxel) ray; also the distance under which a general-ray hit clears the
    /// voxel flag.
    /// </summary>
    [SerializeField] [Space(10f)] public float voxelandMaxDistance;
    /// <summary>
    /// Range of the ore look-ahead rays and of the camera-to-destructible distance check.
    /// </summary>
    [SerializeField] public float oreMaxDistance;
    /// <summary>
    /// Distance limit for objects named like glow mushrooms, and for a scannable using the
    /// unscanned placeholder when it competes with a destructible.
    /// </summary>
    [SerializeField] public float glowMushroomMaxDistance;

    [SerializeField]
    [Header("Scanner Specific")]
    [Space(10f)]
    public ScannerInfo scannerInfo;

    /// <summary>
    /// Passed by ref so GetInspectorContext fills the caller's copy; being a struct, any copy taken
    /// elsewhere is an independent snapshot.
    /// </summary>
    public struct InspectorContext
    {
        public bool hitVoxels;
        public bool hitDestructible;
        public bool hitScannable;
        public bool hitFrobbable;

        public Frobbable frobbableHit;
        public GenericMachineInstanceRef machineHit;
        public ScannableData scannableHit;
        public VoxelMaterial voxelHit;
        public Vector3Int voxelCoord;
        public DestructibleData destructibleHit;

        public GameObject currentInspected;
        public RaycastHit raycastHit;

        public bool hasRaycast;

        /// <summary>
        /// Resets to the no-hit state: (-1,-1,-1) and Air mark no voxel, and machineHit uses the
        /// Null sentinel because it is compared against that value rather than null-checked.
        /// </summary>
        public void Clear()
        {
            hitVoxels = false;
            hitDestructible = false;
            hitScannable = false;
            hitFrobbable = false;

            frobbableHit = null;
            machineHit = GenericMachineInstanceRef.Null;
            scannableHit = null;
            voxelHit = VoxelMaterial.Air;
            voxelCoord.x = -1;
            voxelCoord.y = -1;
            voxelCoord.z = -1;
            destructibleHit = null;

            currentInspected = null;
            raycastHit = new RaycastHit();

            hasRaycast = false;
        }

        /// <summary>
        /// Priority is machine, destructible, scannable, then voxel; frobbables give no icon. For a
        /// machine whose first inventory has targetResourceId -1, the builder info id is used
        /// instead. With nothing set, returns false and the null resource id.
        /// </summary>
        public bool TryGetTargetIconResourceId(out int targetResourceId)
        {
            targetResourceId = ResourceInfo.nullInfo.UniqueId;

            if (machineHit != GenericMachineInstanceRef.Null)
            {
                if (machineHit.GetInventoriesList().Length > 0 && machineHit.GetInventory(0).targetResourceId >= 0)
                {
                    targetResourceId = machineHit.GetInventory(0).targetResourceId;
                    return true;
                }
                else
                {
                    targetResourceId = machineHit.GetBuilderInfo().UniqueId;
                    return true;
                }
            }
            else if (destructibleHit != null)
            {
                targetResourceId = destructibleHit.resourceType.UniqueId;
                return true;
            }
            else if (scannableHit != null)
            {
                targetResourceId = scannableHit.resourceType.UniqueId;
                return true;
            }
            else if (voxelHit != VoxelMaterial.Air)
            {
                targetResourceId = voxelHit.resourceType.UniqueId;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same order as the icon lookup but with the frobbable first, named by its GameObject;
        /// returns false and an empty name when nothing is set.
        /// </summary>
        public bool TryGetTargetName(out string targetName)
        {
            targetName = "";

            if (frobbableHit != null)
            {
                targetName = frobbableHit.gameObject.name;
                return true;
            }
            else if (machineHit != GenericMachineInstanceRef.Null)
            {
                targetName = machineHit.GetBuilderInfo().GetDisplayName();
                return true;
            }
            else if (destructibleHit != null)
            {
                targetName = destructibleHit.resourceType.displayName;
                return true;
            }
            else if (scannableHit != null)
            {
                targetName = scannableHit.resourceType.displayName;
                return true;
            }
            else if (voxelHit != VoxelMaterial.Air)
            {
                targetName = voxelHit.resourceType.displayName;
                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Refreshed every LateUpdate and read by GetHitVoxelCoord.
    /// </summary>
    public InspectorContext inspectorHitContext;

    public InspectorUI ui
    {
        get
        {
            // Read from the static InspectorUI.ins on every access.
            return InspectorUI.ins;
        }
    }

    public void LateUpdate()
    {
        if (!MenuSystem.isPlayerContext) // prevent player inspection while in the menu
        {
            ui.TrySetIcon(null);
            return;
        }
        
        // Inspection runs only while interact or alt is held; otherwise the context is cleared so
        // GetHitVoxelCoord does not reuse a stale voxel.
        if (InputHandler.instance.GetInteractBindInUse() || InputHandler.instance.GetAltButtonPressed())
        {
            bool hasHit = GetInspectorContext(ref inspectorHitContext);
            // currentInspected stays null when nothing was hit, because the context is cleared at
            // the start of GetInspectorContext, so the icon is cleared too.
            ui.TrySetIcon(inspectorHitContext.currentInspected);
        }
        else
        {
            inspectorHitContext.Clear();
            ui.TrySetIcon(null);
        }
    }

    /// <summary>
    /// Returns true when either ray hit something; raycastRange defaults to 100 and bounds only the
    /// second ray.
    /// </summary>
    public bool GetInspectorContext(ref InspectorContext context, float raycastRange = 100f)
    {
        // reinitialize
        context.Clear();

        // first do a raycast, using the various collider types
        Ray ray = new Ray(playerCamera.position, playerCamera.forward);
        // Reused by every raycast below, so each successful cast overwrites the previous hit.
        RaycastHit hit;

        // Built from the collision, destructible and machine layers (as bits) and passed to the two
        // raycasts below, so colliders on other layers do not block them.
        int layerMask =
            collisionLayers.value |
            (1 << World.ins.destructibleLayer) |
            (1 << MachineManager.Instance.machineLayer)
            ;

        bool hitNothing = true;

        // Shoot voxels
        if (Physics.Raycast(ray, out hit, voxelandMaxDistance, layerMask))
        {
            context.raycastHit = hit;
            context.hasRaycast = true;

            Collider hitCollider = hit.collider;

            // Tests the hit object's layer bit against collisionLayers; e.g. layer 8 gives 1 << 8
            // = 256. This matters because the mask also admits the destructible and machine
            // layers.
            if ((collisionLayers.value & (1 << hitCollider.gameObject.layer)) > 0)
            {
                context.hitVoxels = true;

                // If the voxel lookup fails, hitVoxels stays true while the coordinate and
                // material fall back to the no-voxel values.
                if (World.ins.GetVoxelGlobalCoordinate(ray, out Vector3Int coord, voxelandMaxDistance))
                {
                    context.voxelHit = World.ins.GetVoxelByGlobalCoordinate(coord);
                    context.voxelCoord = coord;

                    // check for ore
                    if (hitCollider.gameObject == World.ins.currentTerrain.gameObject ||
                        hitCollider.gameObject == World.ins.currentTerrainEx.gameObject)
                    {
                        // This look-ahead passes no layer mask, so it uses the default raycast
                        // layers; an ore is accepted only if its checkNearbyTerrain flag is set.
                        if (Physics.Raycast(ray, out hit, oreMaxDistance))
                        {
                            DestructibleData ore = hit.collider.GetComponent<DestructibleData>();
                            if (ore != null && ore.checkNearbyTerrain && (hit.point - ray.origin).magnitude <= oreMaxDistance)
                            {
                                context.hitDestructible = true;
                                context.destructibleHit = ore;
                            }
                        }
                    }
                }
                else
                {
                    context.voxelCoord = new Vector3Int(-1, -1, -1);
                    context.voxelHit = VoxelMaterial.Air;
                }
            }

            hitNothing = false;
        }

        // raycast to gameobjects
        if (Physics.Raycast(ray, out hit, raycastRange, layerMask))
        {
            // The second ray overwrites raycastHit, so the later frobbable lookup and
            // currentInspected use this ray's collider.
            context.raycastHit = hit;
            context.hasRaycast = true;

            Collider hitCollider = hit.collider;

            //if we hit, it can only be because of max distance, so clear voxel
            if (context.hitVoxels && ((hit.point - ray.origin).magnitude <= voxelandMaxDistance))
            {
                // hitVoxels survives this step only when the second hit lies farther than
                // voxelandMaxDistance.
                context.hitVoxels = false;
            }

            // Scannables (FIRST)
            if (context.hitVoxels == false &&
                (collisionLayers.value & (1 << hitCollider.gameObject.layer)) > 0)
            {
                // m is the distance from the camera to the hit point, used by the scanner and
                // mushroom range checks below.
                ScannableData data = hitCollider.GetComponent<ScannableData>();
                float m = Mathf.Abs((hit.point - ray.origin).magnitude);

                if (data != null)
                {
                    // Data with no scan time is reported directly; data that needs scanning is
                    // replaced by the scanned placeholder, and only within scanner range.
                    if (data.scanTime <= 0)
                    {
                        context.hitScannable = true;
                        context.scannableHit = data;
                    }
                    else if (m <= scannerInfo.maxDistance) //if scanner
                    {
                        context.hitScannable = true;
                        context.scannableHit = scannerInfo.scanned;
                    }
                }
                //if null && it's a glow mushroom (no data)
                else if(hitCollider.transform.name.ToLower().Contains("glow_mushroom") && m <= glowMushroomMaxDistance)
                {
                    // The name test is case-insensitive and matches "glow_mushroom" anywhere in
                    // the transform name.
                    context.hitScannable = true;
                    context.scannableHit = scannerInfo.unscanned;
                }
                // if we're using the scanner, return true regardless
                else if (m <= scannerInfo.maxDistance)
                {
                    // Any other object in collisionLayers within scanner range is flagged
                    // scannable with the nothing placeholder.
                    context.hitScannable = true;
                    context.scannableHit = scannerInfo.nothing;
                }
            }

            // Destructible Check 
            if (context.hitVoxels == false && context.hitScannable == false &&
                (collisionLayers.value & (1 << hitCollider.gameObject.layer)) > 0)
            {
                // Reached only when neither voxels nor a scannable were recorded above.
                DestructibleData oreOnHit = hitCollider.GetComponent<DestructibleData>();

                if (oreOnHit != null)
                {
                    context.hitDestructible = true;
                    context.destructibleHit = oreOnHit;
                }
            }

            // Check for hittable terrain/destructible
            if (hitCollider.gameObject.layer == World.ins.destructibleLayer &&
                (collisionLayers.value & (1 << hitCollider.gameObject.layer)) > 0)
            {
                // Set before the component check, so a destructible-layer object counts as
                // destructible even when it is not named Ore or has no DestructibleData.
                context.hitDestructible = true;

                // Ore or destructble terrain
                if (hitCollider.name == "Ore")
                {
                    DestructibleData oreOnHit = hitCollider.GetComponent<DestructibleData>();

                    if (oreOnHit != null)
                    {
                        context.destructibleHit = oreOnHit;
                    }
                    else
                    {
                        Debug.LogError("ERROR");
                    }

                    // raycast for terrain in front of ore
                    if (Physics.Raycast(ray, out hit, oreMaxDistance))
                    {
                        DestructibleData ore = hit.collider.GetComponent<DestructibleData>();
                        if (ore != null && ore.checkNearbyTerrain && (hit.point - ray.origin).magnitude <= oreMaxDistance)
                        {
                            context.hitDestructible = true;
                            context.destructibleHit = ore;
                        }
                    }
                }
            }

            // Check for hittable machines
            if (hitCollider.gameObject.layer == MachineManager.Instance.machineLayer &&
                (collisionLayers.value & (1 << hitCollider.gameObject.layer)) > 0)
            {
                // A machine hit overrides voxel and destructible flags; machineHit comes from the
                // nearest Frobbable in the parents, and hitFrobbable is not set here.
                context.hitVoxels = false;
                context.hitDestructible = false;

                Frobbable mir = hitCollider.GetComponentInParent<Frobbable>();
                if (mir != null)
                {
                    context.machineHit = mir.myMachineRef;
                }
            }

            hitNothing = false;
        }


        if (hitNothing)
        {
            // Neither ray hit, so the context is left exactly as Clear set it.
            return false;
        }
        else
        {
            bool didClearIfPunt = false;
            bool hitDestructibleFrontWall = false;

            // clear scanner info
            if (context.hitScannable)
            {
                // A scannable is dropped unless a voxel or destructible was also flagged.
                if (!context.hitVoxels && !context.hitDestructible)
                {
                    context.hitScannable = false;
                }
            }

            // clear destructible info if anything is in the way
            if (context.hitDestructible)
            {
                // destructibleHit is declared as DestructibleData, so these is tests act as null
                // checks.
                if ((context.hitVoxels && !(context.destructibleHit is DestructibleData)) ||
                    context.machineHit != GenericMachineInstanceRef.Null)
                {
                    hitDestructibleFrontWall = true;
                }
                else if (context.hitVoxels && (context.destructibleHit is DestructibleData))
                {
                    hitDestructibleFrontWall = true;

                    if (context.hitVoxels == false && context.machineHit == GenericMachineInstanceRef.Null)
                    {
                        hitDestructibleFrontWall = false;
                    }
                }

                if (hitDestructibleFrontWall)
                {
                    // A wall in front clears the destructible flag only when no machine was hit.
                    if (context.machineHit == GenericMachineInstanceRef.Null)
                    {
                        context.hitDestructible = false;
                    }
                    
                }
            }

            // Check if inspectable object is too far away.
            if (!hitDestructibleFrontWall && context.destructibleHit != null)
            {
                if ((context.destructibleHit.transform.position - playerCamera.position).magnitude > scannerInfo.maxDistance &&
                    !(context.destructibleHit is DestructibleData))
                {
                    context.hitDestructible = false;
                }
                else if ((context.destructibleHit.transform.position - playerCamera.position).magnitude > oreMaxDistance &&
                    (context.destructibleHit is DestructibleData))
                {
                    // Uses the destructible's transform position rather than the hit point; e.g.
                    // with oreMaxDistance 4, an ore 6 units from the camera loses its flag while
                    // destructibleHit stays set.
                    context.hitDestructible = false;
                }
            }

            // Material types outside these six skip this step.
            if (context.voxelHit.matType == VoxelMaterial.MaterialType.Dirt ||
                context.voxelHit.matType == VoxelMaterial.MaterialType.Stone ||
                context.voxelHit.matType == VoxelMaterial.MaterialType.Metal ||
                context.voxelHit.matType == VoxelMaterial.MaterialType.Reinforced ||
                context.voxelHit.matType == VoxelMaterial.MaterialType.Gravel ||
                context.voxelHit.matType == VoxelMaterial.MaterialType.Sand)
            {
                if (!context.hitDestructible)
                {
                    if (!hitDestructibleFrontWall)
                    {
                        // Only the reference is filled from the voxel's resource; hitDestructible
                        // stays false.
                        context.destructibleHit = context.voxelHit.resourceType.destructible;
                    }
                    else
                    {
                        context.hitDestructible = !didClearIfPunt;
                    }
                }
            }

            // only keep scannable info if nothing is in the way, and it's closer
            // than destructible things.

            if (context.hitScannable)
            {
                // With no destructible flagged, the scannable is kept and destructibleHit cleared.
                // With both flagged, the destructible's camera distance decides: e.g. with scanner
                // range 10, a destructible at 7 keeps the scannable and one at 12 keeps the
                // destructible.
                if (!context.hitDestructible)
                {
                    context.hitScannable = !didClearIfPunt;
                    context.destructibleHit = null;
                }
                else if (context.destructibleHit != null)
                {
                    if ((context.destructibleHit.transform.position - playerCamera.position).magnitude <= (context.scannableHit == scannerInfo.unscanned ? glowMushroomMaxDistance : scannerInfo.maxDistance))
                    {
                        context.hitScannable = !didClearIfPunt;
                        context.destructibleHit = null;
                    }
                    else
                    {
                        context.hitDestructible = !didClearIfPunt;
                        context.scannableHit = null;
                        context.hitScannable = didClearIfPunt;
                    }
                }
            }

            // Do the frobbables last.
            if (!context.hitScannable && !context.hitDestructible)
            {
                // Reached only when neither a scannable nor a destructible survived; raycastHit is
                // set here because at least one ray hit.
                if (context.raycastHit.collider.GetComponentInParent<Frobbable>() != null)
                {
                    context.hitFrobbable = true;
                    context.frobbableHit = context.raycastHit.collider.GetComponentInParent<Frobbable>();
                }
            }

            // This object is what LateUpdate passes to the UI for the icon.
            context.currentInspected = context.raycastHit.collider.gameObject;
        }

        
        return !hitNothing;
    }

    public bool GetHitVoxelCoord(out Vector3Int hitVoxCoord)
    {
        // The cached coordinate can be (-1,-1,-1) when the voxel flag was set but the lookup
        // failed.
        if (inspectorHitContext.hitVoxels)
        {
            hitVoxCoord = inspectorHitContext.voxelCoord;
            return true;
        }

        Ray ray = new Ray(playerCamera.position, playerCamera.forward);

        // With no cached voxel, a fresh lookup along the camera ray is run with a fixed range of
        // 100.
        return World.ins.GetVoxelGlobalCoordinate(ray, out hitVoxCoord, 100f);
    }
}
