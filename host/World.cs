/*
 * Builds the machine visual prefabs and registers each machine definition with the MachineManager.
 * It then groups definitions of the same type for replacement and builds the world objects. Those
 * objects are the asteroid prefab, post-processing, GPU instancer prototypes, voxel terrain with
 * one box collider per region, a cave fog box and the grid mask. One static mesh and material are
 * shared by every machine's Grid child and by the grid mask manager. The generic Part<T> here
 * creates active objects, unlike Child.
 */
using System.Collections.Generic;
using System.Linq;
using GPUInstancer;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using Voxeland5;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Shared by every Grid renderer made in Visuals and by GridMaskCBManager, so a change to
        /// it reaches all of them.
        /// </summary>
        static readonly Material gridMaskMaterial = new Material { name = "Grid Mask" };
        static readonly Mesh gridMesh = new Mesh { name = "Grid" };

        /// <summary>
        /// Each Definition call loads "&lt;name&gt; Definition" and appends it to
        /// machineDefinitions. Each visuals prefab is an inactive child of the active "Machine
        /// Prefabs" object.
        /// </summary>
        static void BuildMachines(MachineManager manager)
        {
            Transform prefabs = Part<Transform>(manager.transform, "Machine Prefabs");

            var assembler = Visuals<AssemblerVisuals>(prefabs, "Assembler");
            Part<Animator>(assembler.transform, "Arm");
            assembler.resAnimXfm = Part<Transform>(assembler.transform, "Result");
            // Creates the anchors "Item 1" through "Item 3".
            for (int i = 1; i <= 3; i++)
            {
                Part<Transform>(assembler.transform, "Item " + i);
            }
            Definition<AssemblerDefinition>(manager, "Assembler").visualsPrefab = assembler;

            var smelter = Visuals<BlastSmelterVisuals>(prefabs, "Blast Smelter");
            Part<Animator>(smelter.transform, "Furnace");
            Part<ParticleSystem>(smelter.transform, "Blast");
            Part<ParticleSystem>(smelter.transform, "Smoke");
            Definition<BlastSmelterDefinition>(manager, "Blast Smelter").visualsPrefab = smelter;
            Definition<PlanterDefinition>(manager, "Planter").visualsPrefab = Visuals<MachineVisuals<PlanterInstance, PlanterDefinition>>(prefabs, "Planter");
            Definition<ThresherDefinition>(manager, "Thresher").visualsPrefab = Visuals<MachineVisuals<ThresherInstance, ThresherDefinition>>(prefabs, "Thresher");
            Definition<InserterDefinition>(manager, "Inserter").visualsPrefab = Visuals<InserterVisuals>(prefabs, "Inserter");

            var crank = Visuals<PowerGeneratorVisuals>(prefabs, "Crank Generator");
            // Visuals already added a 0.9-unit box, so the crank ends up with a second, 1-unit
            // BoxCollider.
            crank.gameObject.AddComponent<BoxCollider>().size = Vector3.one;
            var hologram = crank.gameObject.AddComponent<AxleConnectorHologramPreview>();
            hologram.axleConnectors = new[] { Part<AxleConnector>(crank.transform, "Axle Port").gameObject };
            // Power Generator and Fuel Generator load two assets of the same
            // PowerGeneratorDefinition type, so the grouping below puts them in one replace group.
            Definition<PowerGeneratorDefinition>(manager, "Power Generator").visualsPrefab = crank;
            Definition<PowerGeneratorDefinition>(manager, "Fuel Generator").visualsPrefab = Visuals<PowerGeneratorVisuals>(prefabs, "Fuel Generator");

            var wheel = Visuals<WaterWheelVisuals>(prefabs, "Water Wheel");
            var wheelPort = Part<AxleConnector>(wheel.transform, "Axle Port");
            // The water wheel's port takes array index 4 and input along +X, and it is the wheel's
            // only axle connector.
            wheelPort.inputPortArrayIndex = 4;
            wheelPort.inputDirection = Vector3.right;
            wheel.axleConnectors = new[] { wheelPort };
            Definition<WaterWheelDefinition>(manager, "Water Wheel").visualsPrefab = wheel;
            Definition<AxleDefinition>(manager, "Axle").visualsPrefab = Visuals<MachineVisuals<AxleInstance, AxleDefinition>>(prefabs, "Axle");

            ((MachineDefinition<HighVoltageCableInstance, HighVoltageCableDefinition>)Definition<HighVoltageCableDefinition>(manager, "High Voltage Cable")).visualsPrefab = Visuals<HighVoltageCableVisuals>(prefabs, "High Voltage Cable");
            // The pool's template cable is an inactive child, and the pool starts with one
            // instance.
            var pool = new GameObject("High Voltage Cable Pool").AddComponent<HighVoltageCablePool>();
            pool.prefab = Child(pool.transform, "Cable").gameObject.AddComponent<StreamableHighVoltageCable>();
            pool.poolStartSize = 1;

            Definition<ProductionTerminalDefinition>(manager, "Production Terminal").visualsPrefab = Terminal(prefabs);
            Definition<MemoryTreeDefinition>(manager, "Memory Tree").visualsPrefab = Visuals<MachineVisuals<MemoryTreeInstance, MemoryTreeDefinition>>(prefabs, "Memory Tree");
            Definition<ConveyorDefinition>(manager, "Conveyor").visualsPrefab = Visuals<ConveyorVisuals>(prefabs, "Conveyor");
            Definition<ConveyorDefinition>(manager, "Conveyor Hub").visualsPrefab = Visuals<ConveyorVisuals>(prefabs, "Conveyor Hub");
            Definition<BeaconDefinition>(manager, "Beacon").visualsPrefab = Visuals<MachineVisuals<BeaconInstance, BeaconDefinition>>(prefabs, "Beacon");
            Definition<VoltageStepperDefinition>(manager, "Voltage Stepper").visualsPrefab = Visuals<MachineVisuals<VoltageStepperInstance, VoltageStepperDefinition>>(prefabs, "Voltage Stepper");
            Definition<TeleporterPadDefinition>(manager, "Teleporter Pad").visualsPrefab = Visuals<TeleporterPadVisuals>(prefabs, "Teleporter Pad");
            Definition<NexusDefinition>(manager, "Nexus").visualsPrefab = Visuals<MachineVisuals<NexusInstance, NexusDefinition>>(prefabs, "Nexus");

            // The research core definition is taken from the resource list without a visuals
            // prefab. First throws InvalidOperationException if none exists.
            manager.machineDefinitions.Add(GameData.instance.resources.AllContainedSOs.OfType<ResearchCoreDefinition>().First());
            // Groups by runtime type and gives every member a shared ReplaceGroup. For example,
            // Conveyor and Conveyor Hub share ConveyorDefinition, so each lists both, while a type
            // with one definition gets a group of one.
            foreach (var kind in manager.machineDefinitions.GroupBy(definition => definition.GetType()))
            {
                var group = new ReplaceGroup { buildables = kind.ToArray() };
                foreach (BuilderInfo definition in group.buildables)
                    definition.replaceGroup = group;
            }
        }

        /// <summary>
        /// The receiver goes under prefabs.parent, the manager, rather than into "Machine Prefabs",
        /// so the GPU instancer loop over machine prefabs does not include it.
        /// </summary>
        static MachineVisuals<ProductionTerminalInstance, ProductionTerminalDefinition> Terminal(Transform prefabs)
        {
            var receiver = Child(prefabs.parent, "Receiver").gameObject.AddComponent<MainReceiver>();
            // These receiver fields are written by name through reflection.
            Serialized(receiver, "lights", new[] { Part<Light>(receiver.transform, "Light") });
            Serialized(receiver, "lightRenderer", Part<MeshRenderer>(receiver.transform, "Lamp"));
            Serialized(receiver, "lightOff", new Material { name = "Receiver Off" });
            Serialized(receiver, "lightYellow", new Material { name = "Receiver Yellow" });
            Serialized(receiver, "lightOrange", new Material { name = "Receiver Orange" });
            Serialized(receiver, "blinkDelay", 0.5f);

            var terminal = Visuals<MachineVisuals<ProductionTerminalInstance, ProductionTerminalDefinition>>(prefabs, "Production Terminal");
            var callbacks = terminal.gameObject.AddComponent<ProductionTerminalCallbacks>();
            callbacks.prodTerminalConfig = new ProdTerminalConfig();
            callbacks.prodTerminalConfig.myResourceReceiver = receiver.gameObject;
            callbacks.unlockLevelToggleObjects = new List<ProductionTerminalCallbacks.GameObjectArray>();
            // Tier 1 and Tier 2 each get a one-element array holding an active "Tier n" object.
            for (int tier = 1; tier <= 2; tier++)
            {
                callbacks.unlockLevelToggleObjects.Add(new ProductionTerminalCallbacks.GameObjectArray { group = new[] { Part<Transform>(terminal.transform, "Tier " + tier).gameObject } });
            }
            return terminal;
        }

        /// <summary>
        /// The Prefabs root is active, but each prefab made under it with Child stays inactive.
        /// </summary>
        static void BuildWorldObjects()
        {
            Transform prefabs = new GameObject("Prefabs").transform;
            var rock = Child(prefabs, "Rock").gameObject;
            rock.AddComponent<Asteroid>();
            // Assigns the rock object as the prefab on the loaded asset.
            Resources.Load<AsteroidDefinition>("Rock Asteroid").Prefab = rock;

            var volume = new GameObject("Post Processing").AddComponent<PostProcessVolume>();
            volume.profile.settings.Add(new Bloom());
            volume.profile.settings.Add(new AmbientOcclusion());
            volume.profile.settings.Add(new EraseModePostProcessPPSSettings());
            volume.gameObject.AddComponent<PostProcessingSettings>().postProcessingVolume = volume;
            var eraseMode = Child(volume.transform, "Erase Mode").gameObject.AddComponent<EraseModePostProcess>();
            Serialized(eraseMode, "camera", eraseMode.GetComponent<Camera>());
            Serialized(eraseMode, "eraseModeEffect", new Material { name = "Erase Mode" });

            var references = new GameObject("Object References").AddComponent<ObjectReferences>();
            references.gpuiPrefabManager = references.gameObject.AddComponent<GPUInstancerPrefabManager>();
            references.gameObject.AddComponent<GPUISettingsUpdater>().manager = references.gpuiPrefabManager;
            references.gpuiMapPrefabManager = Part<GPUInstancerPrefabManager>(references.transform, "Map");
            // A null manager skips registration in Prototype, so this marker is linked only
            // through its GPUInstancerPrefab component.
            references.convResMapMarker = Prototype(null, "Map:Conveyor_Resources:Marker:0:0:0", Child(prefabs, "Map Marker").gameObject);
            int model = 0;
            // The counter gives a letter ('I' + model % 6) and a size (model / 6). For example,
            // the seventh prefab, Fuel Generator at model 6, becomes
            // "Machine:IOpaque:Medium:FuelGenerator:Body:0". The eighteen prefabs built in
            // BuildMachines keep the size index at 0 to 2.
            foreach (Transform machine in Object.FindObjectOfType<MachineManager>().transform.Find("Machine Prefabs"))
            {
                string size = new[] { "Small", "Medium", "Large" }[model / 6];
                Prototype(references.gpuiPrefabManager, "Machine:" + (char)('I' + model % 6) + "Opaque:" + size + ":" + machine.name.Replace(" ", "") + ":Body:0", machine.gameObject);
                model++;
            }
            // Each resource gets its own inactive "<name> Conveyor" prefab registered with the
            // main instancer.
            foreach (ResourceInfo resource in GameData.instance.resources.AllContainedSOs)
            {
                Prototype(references.gpuiPrefabManager, "Conveyor_Resources:" + resource.name + ":0:0:0", Child(prefabs, resource.name + " Conveyor").gameObject);
            }
            references.gameObject.AddComponent<TerrainLayerPainter>();

            var terrain = new GameObject("Terrain").AddComponent<Voxeland>();
            terrain.gameObject.AddComponent<TerrainProxy>();
            var quality = terrain.gameObject.AddComponent<VoxelandSettingsUpdater>();
            quality.voxeland = terrain;
            quality.materialQualitySettings = Resources.Load<VoxelandMaterialQualitySettingsData>("Voxeland Material Quality");
            // The first lookup entry's high-quality material is used. The same "Chunk" mesh goes
            // to both the settings template and defaultChunkMeshTemplate.
            terrain.settings.VOXELAND_CHUNK_MATERIAL = quality.materialQualitySettings.materialLookup[0].highQualityMaterial;
            terrain.settings.VOXELAND_CHUNK_MESH_TEMPLATE = terrain.defaultChunkMeshTemplate = new Mesh { name = "Chunk" };
            terrain.defaultChunkMeshTemplateDetailed = new Mesh { name = "Chunk Detailed" };
            terrain.defaultChunkMeshTemplateSimple = new Mesh { name = "Chunk Simple" };
            terrain.defaultChunkMeshTemplateSimpleDetailed = new Mesh { name = "Chunk Simple Detailed" };
            Object.FindObjectOfType<World>().currentTerrain = terrain;
            terrain.gameObject.layer = Layers.terrain;
            // Region bounds are inclusive voxel coordinates. For example, min (0,0,0) and max
            // (9,4,9) give size (10,5,10) and centre (5,2.5,5).
            foreach (VoxelRegion region in GameData.instance.voxelRegions)
            {
                var ground = terrain.gameObject.AddComponent<BoxCollider>();
                ground.center = (Vector3)(region.min + region.max + Vector3Int.one) * 0.5f;
                ground.size = region.max - region.min + Vector3Int.one;
            }

            // An 80×20×80 fog box at (-40,-20,-40) that fades over 4 units on each axis.
            var fog = new GameObject("Cave Fog").AddComponent<FogOverrideBox>();
            fog.fogProfile = new FogProfile();
            fog.transform.position = new Vector3(-40f, -20f, -40f);
            fog.transform.localScale = new Vector3(80f, 20f, 80f);
            fog.fadeDistances = new Vector3(4f, 4f, 4f);

            new GameObject("Player Handler").AddComponent<PlayerHandler>();
            new GameObject("Grid Mask").AddComponent<GridMaskCBManager>().targetMaterial = gridMaskMaterial;
        }

        /// <summary>
        /// Links the prototype and the prefab in both directions, and adds the prototype to the
        /// manager's list only when a manager is given.
        /// </summary>
        static GPUInstancerPrefabPrototype Prototype(GPUInstancerPrefabManager manager, string path, GameObject prefab)
        {
            var prototype = new GPUInstancerPrefabPrototype();
            prototype.hierarchyPath = path;
            prototype.prefabObject = prefab;
            prefab.AddComponent<GPUInstancerPrefab>().prefabPrototype = prototype;
            manager?.prefabList.Add(prototype);
            return prototype;
        }

        /// <summary>
        /// If Resources.Load finds no "&lt;name&gt; Definition" asset, it returns null. That null
        /// is still appended, and the caller's .visualsPrefab assignment then throws.
        /// </summary>
        static T Definition<T>(MachineManager manager, string name) where T : BuilderInfo
        {
            var definition = Resources.Load<T>(name + " Definition");
            manager.machineDefinitions.Add(definition);
            return definition;
        }

        /// <summary>
        /// The prefab sits in the "Machine" layer, which the player's inspector and interaction
        /// masks hit. The 0.9-unit box serves both as its collider and as the Frobbable's box. The
        /// active Grid child renders the shared mesh and material.
        /// </summary>
        static T Visuals<T>(Transform prefabs, string name) where T : Component
        {
            var visuals = Child(prefabs, name).gameObject.AddComponent<T>();
            visuals.gameObject.layer = LayerMask.NameToLayer("Machine");
            var body = visuals.gameObject.AddComponent<BoxCollider>();
            body.size = Vector3.one * 0.9f;
            visuals.gameObject.AddComponent<Frobbable>().boxCollider = body;
            var grid = Part<MeshFilter>(visuals.transform, "Grid");
            grid.sharedMesh = gridMesh;
            grid.gameObject.AddComponent<MeshRenderer>().sharedMaterial = gridMaskMaterial;
            return visuals;
        }

        /// <summary>
        /// Unlike Child, the new object is left active. Every GameObject already has a Transform,
        /// so for T = Transform that component is returned instead of adding one.
        /// </summary>
        static T Part<T>(Transform parent, string name) where T : Component
        {
            var part = new GameObject(name);
            part.transform.SetParent(parent, false);
            return typeof(T) == typeof(Transform) ? (T)(Component)part.transform : part.AddComponent<T>();
        }
    }
}
