/*
 * Builds the first-person player, its tools and its third-person avatar by creating named child
 * objects under the player and filling component fields. It also creates the scene-level ping,
 * cave sound and ambience objects. PlayerParts expects PlayerPrefab to have already added the
 * networked player, display, interaction, equipment and audio components. Laser and Avatar are
 * called from it to build the gun and avatar. Every object comes from Part, which is active, or
 * Child, which stays inactive. Names are resolved through Resource, Event and Sound.
 */
using System.Collections.Generic;
using BeautifyEffect;
using RootMotion.FinalIK;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Everything hangs off the player's own transform (hub) or the main camera. The last steps
        /// go through the networked player's display, so Avatar must run after PlayerPrefab has set
        /// networked.display and its name plate.
        /// </summary>
        static void PlayerParts(Player player)
        {
            NetworkedPlayer networked = player.networkedPlayer;
            Transform hub = player.transform;

            // Part creates an active child, so the camera and the components added next are live
            // as soon as the prefab is instantiated.
            player.cam = Part(hub, "Main Camera").gameObject.AddComponent<Camera>();
            player.cam.gameObject.AddComponent<CameraEventHandler>();
            // The arms camera is parented under the main camera, so it follows every camera move
            // without its own rig.
            player.armsCam = Part(player.cam.transform, "Arms Camera").gameObject.AddComponent<Camera>();
            player.armsCam.fieldOfView = 40f;
            player.armsCam.gameObject.AddComponent<ForceCameraFog>();
            // The settings updater receives both cameras and their post-process layers so it can
            // drive the two together.
            var cameraSettings = player.cam.gameObject.AddComponent<CameraSettingsUpdater>();
            cameraSettings.cam = player.cam;
            cameraSettings.playerCameraArms = player.armsCam.gameObject;
            cameraSettings.beautify = player.cam.gameObject.AddComponent<Beautify>();
            cameraSettings.ppl = player.cam.gameObject.AddComponent<PostProcessLayer>();
            cameraSettings.armPpl = player.armsCam.gameObject.AddComponent<PostProcessLayer>();
            // The rig sits 24 units back along local Z from the hub and follows the hub with a 0.1
            // s smoothing time.
            var rig = Part(hub, "Camera Rig").gameObject.AddComponent<CameraRig>();
            rig.transform.localPosition = new Vector3(0f, 0f, -24f);
            rig.followXfm = hub;
            rig.smoothTime = 0.1f;

            // uiParent is stored on the player because PingHud and PlayerHud build under it after
            // this point.
            Transform ui = Part(hub, "UI");
            player.uiParent = ui;
            ui.gameObject.AddComponent<InspectorUI>();
            ui.gameObject.AddComponent<UISoundPlayer>().confirmClip = Event("event:/UI/Confirm");

            player.inspector = hub.gameObject.AddComponent<PlayerInspector>();
            player.inspector.playerCamera = player.cam.transform;
            // Bit 0 is Unity's Default layer, OR'd with the terrain and "Machine" layers. If
            // "Machine" is not defined, NameToLayer returns -1 and C# masks the shift count to 31,
            // so the top bit is set instead.
            player.inspector.collisionLayers = 1 | 1 << Layers.terrain | 1 << LayerMask.NameToLayer("Machine");
            player.inspector.voxelandMaxDistance = 20f;
            player.inspector.oreMaxDistance = 8f;
            player.inspector.glowMushroomMaxDistance = 8f;
            player.inspector.scannerInfo = (ScannerInfo)Resource("Scanner");
            // Interaction uses a narrower mask than the inspector: Default plus Machine, without
            // terrain.
            player.interaction._interactionRange = 10f;
            player.interaction.defaultMask = 1 | 1 << LayerMask.NameToLayer("Machine");
            hub.gameObject.AddComponent<PlayerMeter>();
            // The body collider is put in the "PlayerBody" layer, which is outside both masks
            // above, so casts from the player do not stop on its own body.
            Part(hub, "Body").gameObject.AddComponent<CapsuleCollider>().gameObject.layer = LayerMask.NameToLayer("PlayerBody");

            // The four fog particle systems sit under the active Fog object. The dark-mode volume
            // is made with Child, so its object stays inactive.
            player.playerFog = Part(hub, "Fog").gameObject.AddComponent<PlayerFog>();
            player.playerFog.nearGroundFogPS = Particles(player.playerFog.transform, "Near Ground Fog");
            player.playerFog.farGroundFogPS = Particles(player.playerFog.transform, "Far Ground Fog");
            player.playerFog.nearCloudFogPS = Particles(player.playerFog.transform, "Near Cloud Fog");
            player.playerFog.farCloudFogPS = Particles(player.playerFog.transform, "Far Cloud Fog");
            player.playerFog.darkModePostProcessVolume = Child(player.playerFog.transform, "Dark Mode Volume").gameObject.AddComponent<PostProcessVolume>();
            player.overlayMode = hub.gameObject.AddComponent<OverlayModeManager>();
            // These fields are set by reflection through Serialized because they are written by
            // name rather than through a public member.
            Serialized(player.overlayMode, "overlayModeActivationDuration", 0.125f);
            Serialized(player.overlayMode, "overlayModeDeactivationDuration", 0.125f);
            // A linear curve from (0,0) to (1,1), so activation progress maps straight through
            // over the 0.125 s duration.
            Serialized(player.overlayMode, "overlayModeActivationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)));

            // Arms hang under the main camera. Animator and FullBodyBipedIK live on the same
            // object that PlayerIK drives.
            Transform arms = Part(player.cam.transform, "Arms");
            arms.gameObject.AddComponent<Animator>();
            player.ik = arms.gameObject.AddComponent<PlayerIK>();
            player.ik.ikSystem = arms.gameObject.AddComponent<FullBodyBipedIK>();

            PlayerEquipment equipment = player.equipment;
            // Tool adds the component on an active child and looks up the EquippableResourceInfo
            // with the given resource name.
            equipment.pickaxe = Tool<Pickaxe>(arms, "Pickaxe", "Pickaxe");
            equipment.pickaxe.effectsXfm = Part(equipment.pickaxe.transform, "Effects");
            // Both decals come from Child and stay inactive. Effects, Impact Burst and Rubble are
            // active.
            equipment.pickaxe.decal1 = Child(equipment.pickaxe.effectsXfm, "Decal 1").gameObject;
            equipment.pickaxe.decal2 = Child(equipment.pickaxe.effectsXfm, "Decal 2").gameObject;
            equipment.pickaxe.impactBurst = Particles(equipment.pickaxe.effectsXfm, "Impact Burst");
            equipment.pickaxe.rubble = Particles(equipment.pickaxe.effectsXfm, "Rubble");
            equipment.pickaxe.impactSoundParams.eventReference = Event("event:/SFX/Pickaxe Impact");
            equipment.pickaxe.breakSoundParams.eventReference = Event("event:/SFX/Pickaxe Break");
            equipment.flashlight = Tool<Flashlight>(arms, "Flashlight", "Flashlight");
            equipment.flashlight.spotLight = Part(equipment.flashlight.transform, "Spot Light").gameObject.AddComponent<Light>();
            // The spot light starts disabled, so the flashlight is off at spawn.
            equipment.flashlight.spotLight.enabled = false;
            // The HCD component and its light go on the networked object, not on the arms. The
            // light's range is bounded between 1 and 21 units with peak intensity 2.
            equipment.hcd = networked.gameObject.AddComponent<HCD>();
            equipment.hcd.info = (EquippableResourceInfo)Resource("HCD_Cube");
            equipment.hcd.dynamicLight = Part(networked.transform, "HCD Light").gameObject.AddComponent<Light>();
            equipment.hcd.minRange = 1f;
            equipment.hcd.maxRange = 21f;
            equipment.hcd.maxIntensity = 2f;
            equipment.hcd.volumeSmoother = 10f;
            // The headlamp's Lamp child is built with Child and starts inactive. It is assigned as
            // mainObj for the headlamp component to control.
            equipment.headlamp = Part(hub, "Headlamp").gameObject.AddComponent<Headlamp>();
            equipment.headlamp.mainObj = Child(equipment.headlamp.transform, "Lamp").gameObject;
            equipment.headlamp.lerpSpeed = 5f;
            equipment.headlamp.toggleSoundParams.eventReference = Event("event:/SFX/Headlamp");
            // Rail runner and personal vehicle hang off the hub, not the arms, so they do not move
            // with the arms camera.
            equipment.railRunner = Tool<RailRunner>(hub, "Rail Runner", "Rail_Runner");
            equipment.personalVehicle = Tool<PersonalVehicle>(hub, "Personal Vehicle", "Personal_Vehicle");
            Part(hub, "Jetpack").gameObject.AddComponent<Jetpack>().resourceInfo = Resource("Jetpack");
            var mole = Part(hub, "MOLE").gameObject.AddComponent<TerrainManipulator>();
            mole.info = (EquippableResourceInfo)Resource("MOLE");
            // The tunnel mode aims along the main camera transform. Its option list starts empty
            // and is filled below.
            mole.currentMode = new TunnelMode { dimensionsOptions = new List<TerrainManipulatorMode.DimensionOption>(), _aimingTransform = player.cam.transform };
            // Adds four cube sizes. For example, size 4 gives dimensions (4,4,4) and the label and
            // sprite name "4x4x4".
            foreach (int size in new[] { 2, 4, 6, 8 })
                mole.currentMode.dimensionsOptions.Add(new TerrainManipulatorMode.DimensionOption { dimensions = Vector3Int.one * size, namedSprite = new NamedSprite { itemName = size + "x" + size + "x" + size, sprite = new Sprite { name = size + "x" + size + "x" + size } } });
            equipment.laserGun = Laser(arms);

            player.audio.pickaxeSwing = Sound("event:/SFX/Pickaxe Swing");
            // Each entry maps an (action, sound type) pair, given as cast integers, to an event.
            // Action 1 has two sound types and action 2 has one.
            player.audio.actionSoundTypeInfo = new List<ActionSoundTypeInfo>
            {
                new ActionSoundTypeInfo { _action = (PlayerAction)1, _soundType = (SoundType)1, _event = Sound("event:/SFX/Dig Stone") },
                new ActionSoundTypeInfo { _action = (PlayerAction)1, _soundType = (SoundType)2, _event = Sound("event:/SFX/Dig Dirt") },
                new ActionSoundTypeInfo { _action = (PlayerAction)2, _soundType = (SoundType)1, _event = Sound("event:/SFX/Footstep Stone") }
            };

            // The scan impact is attached to the networked object and gets its "Last Impact"
            // particle system.
            networked.CachedScan = Part(networked.transform, "Scan Impact").gameObject.AddComponent<ScanImpact>();
            networked.CachedScan.VFX.Last_Impact = Particles(networked.CachedScan.transform, "Last Impact");
            Avatar(networked.display);
            PlayerHud(player);
        }

        /// <summary>
        /// Builds the laser gun on the arms. Its gun-mode tool and ping tool share one muzzle
        /// transform and one light manager.
        /// </summary>
        static LaserGun Laser(Transform arms)
        {
            var laser = Tool<LaserGun>(arms, "Laser Gun", "Laser_Gun");
            Transform muzzle = Part(laser.transform, "Muzzle");
            Transform gunScreen = Child(laser.transform, "Gun Screen");
            // The "Locked" indicator and "Team" objects come from Child and start hidden. The
            // default screen, fill images and countdown label are active.
            laser.gun = new LaserGunTool
            {
                _canvasGroup = gunScreen.gameObject.AddComponent<CanvasGroup>(),
                _shotOrigin = muzzle,
                _lockIndicatorVFX = Particles(laser.transform, "Lock Indicator"),
                _lights = new Light[0],
                _lockedIndicator = Child(gunScreen, "Locked").gameObject,
                _defaultScreen = Part(gunScreen, "Default").gameObject,
                _cooldownFill = Part(gunScreen, "Cooldown").gameObject.AddComponent<Image>(),
                _lockFill = Part(gunScreen, "Lock").gameObject.AddComponent<Image>(),
                _lockCountdownLabel = Part(gunScreen, "Lock Countdown").gameObject.AddComponent<TextMeshProUGUI>(),
                _teamIndicator = Child(gunScreen, "Team").gameObject
            };
            // The three arrays are parallel: index i holds the same light, its UL_FastGI component
            // and its transform.
            var lights = Part(laser.transform, "Laser Lights").gameObject.AddComponent<LaserLightManager>();
            lights.lights = new Light[2];
            lights.fastGILights = new UL_FastGI[2];
            lights.lightTransforms = new Transform[2];
            for (int i = 0; i < 2; i++)
            {
                // Each of the two lights starts disabled, with intensity 8 and range 20. UL_FastGI
                // sits on the same object as the light.
                lights.lights[i] = Part(lights.transform, "Light " + i).gameObject.AddComponent<Light>();
                lights.lights[i].intensity = 8f;
                lights.lights[i].range = 20f;
                lights.lights[i].enabled = false;
                lights.fastGILights[i] = lights.lights[i].gameObject.AddComponent<UL_FastGI>();
                lights.lightTransforms[i] = lights.lights[i].transform;
            }
            // The ping tool reuses the gun's light manager and muzzle rather than creating its
            // own.
            laser.ping = new LaserPingTool
            {
                _canvasGroup = Child(laser.transform, "Ping Screen").gameObject.AddComponent<CanvasGroup>(),
                lineInstance = Part(laser.transform, "Ping Line").gameObject.AddComponent<LineRenderer>(),
                lightManager = lights,
                _lights = new Light[0],
                _targetNameTexts = new TextMeshProUGUI[0],
                muzzle = muzzle
            };
            return laser;
        }

        /// <summary>
        /// Sets up the third-person avatar on the display that PlayerPrefab created. It reads the
        /// name plate through nameDisplay's parent, so nameDisplay must already exist.
        /// </summary>
        static void Avatar(NetworkedThirdPerson display)
        {
            Transform plate = display.nameDisplay.transform.parent;
            var names = plate.gameObject.AddComponent<PlayerNameSettingsUpdater>();
            names.playerNameText = display.nameDisplay;
            names.playerTeam = display.nameIcon;

            // The Body object carries the animator, its capsule collider and the animation event
            // callbacks. Each held item is a child of it.
            Transform body = Part(display.transform, "Body");
            display.animator = body.gameObject.AddComponent<ThirdPersonDisplayAnimator>();
            display.animator.anim = body.gameObject.AddComponent<Animator>();
            display.animator.capsuleCollider = body.gameObject.AddComponent<CapsuleCollider>();
            body.gameObject.AddComponent<AnimatorEventCallbacks>();
            display.animator.pickaxe = AvatarTool(body, "Pickaxe", "Pickaxe");
            display.animator.scanner = AvatarTool(body, "Scanner", "Scanner");
            display.animator.scanner.gameObject.AddComponent<ThirdPersonScanner>();
            display.animator.sparks = AvatarTool(body, "Sparks", "HCD_Cube");
            display.animator.sparks.gameObject.AddComponent<ThirdPersonSpectralCube>();
            // A null resource skips the lookup in AvatarTool and leaves equipmentInfo null, as for
            // Omniseeker and Paladin.
            display.animator.omniseeker = AvatarTool(body, "Omniseeker", null);
            display.animator.paladin = AvatarTool(body, "Paladin", null);
            display.animator.lasergun = AvatarTool(body, "Laser Gun", "Laser_Gun");
            // The third-person shot origin is an active Muzzle under the avatar's laser gun.
            display.laserGunShotOrigin = Part(display.animator.lasergun.transform, "Muzzle");
            // The MOLE is not a ThirdPersonTool. It is an inactive child carrying ThirdPersonMOLE.
            display.animator.mole = Child(body, "MOLE").gameObject.AddComponent<ThirdPersonMOLE>();
        }

        /// <summary>
        /// Writes into the shared LaserGunInfo resource, so each call replaces the ping VFX objects
        /// that resource points to. Both VFX objects are created inactive.
        /// </summary>
        static void PlayerSceneParts()
        {
            var laser = (LaserGunInfo)Resource("Laser_Gun");
            var ping = new GameObject("Ping").AddComponent<InWorldPing>();
            ping.gameObject.SetActive(false);
            laser.pingModeSettings.pingIndicatorVFX = ping;
            var pingLaser = new GameObject("Ping Laser").AddComponent<BakedBezierCurvePingSimulator>();
            pingLaser.gameObject.SetActive(false);
            laser.pingModeSettings.pingLaserVFX = pingLaser;

            // The rocks box is a solid 10×4×10 collider, spanning 55–65 on X and Z. It sits inside
            // the 20×10×20 trigger centred on the same point (60,0,60), which spans 50–70.
            var rocks = new GameObject("Rocks").AddComponent<ContextualSound>();
            rocks.transform.position = new Vector3(60f, 0f, 60f);
            rocks.soundType = (SoundType)1;
            rocks.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 10f);
            var zone = new GameObject("Cave Ambience Zone").AddComponent<AudioTriggerZone>();
            zone.transform.position = new Vector3(60f, 0f, 60f);
            var trigger = zone.gameObject.AddComponent<BoxCollider>();
            trigger.size = new Vector3(20f, 10f, 20f);
            trigger.isTrigger = true;
            zone.activeCondition = AudioTriggerZone.ZoneIgnoreCondition.AlwaysActive;
            // Entering the zone plays the cave event. Leaving it stops the same event path.
            zone.audioTriggers = new[]
            {
                new AudioTriggerZone.AudioTrigger { trigger = AudioTriggerZone.GameEventTrigger.TriggerEnter, eventReference = Event("event:/Ambience/Cave") },
                new AudioTriggerZone.AudioTrigger { trigger = AudioTriggerZone.GameEventTrigger.TriggerExit, soundAction = AudioTriggerZone.AudioStartStop.Stop, eventReference = Event("event:/Ambience/Cave") }
            };
            var drips = new GameObject("Cave Drips").AddComponent<AudioCollection>();
            // Parenting with worldPositionStays false puts the drips at local (0,0,0), which is
            // the zone's position.
            drips.transform.SetParent(zone.transform, false);
            // audioSources and maxVolumes are parallel lists: the one source is capped at 0.6.
            drips.audioSources = new List<AudioSource> { drips.gameObject.AddComponent<AudioSource>() };
            drips.maxVolumes = new List<float> { 0.6f };
        }

        /// <summary>
        /// Adds T to an active child named name. A found resource that is not an
        /// EquippableResourceInfo makes the cast throw InvalidCastException, while a missing one
        /// leaves info null.
        /// </summary>
        static T Tool<T>(Transform parent, string name, string resource) where T : Equipment
        {
            var tool = Part(parent, name).gameObject.AddComponent<T>();
            tool.info = (EquippableResourceInfo)Resource(resource);
            return tool;
        }

        /// <summary>
        /// The avatar tool stays inactive because it uses Child. toolObj points at the tool's own
        /// object.
        /// </summary>
        static ThirdPersonTool AvatarTool(Transform body, string name, string resource)
        {
            var tool = Child(body, name).gameObject.AddComponent<ThirdPersonTool>();
            tool.toolObj = tool.gameObject;
            tool.equipmentInfo = resource == null ? null : (EquippableResourceInfo)Resource(resource);
            return tool;
        }

        /// <summary>
        /// A linear search of the game's resource list by asset name. List.Find returns the first
        /// match, or null when none matches.
        /// </summary>
        static ResourceInfo Resource(string name) => GameData.instance.resources.AllContainedSOs.Find(resource => resource.name == name);

        static FMODAudioSource Sound(string path) => new FMODAudioSource { eventReference = Event(path) };

        /// <summary>
        /// The particle system and its renderer sit on the same active child.
        /// </summary>
        static ParticleSystem Particles(Transform parent, string name)
        {
            var particles = Part(parent, name).gameObject.AddComponent<ParticleSystem>();
            particles.gameObject.AddComponent<ParticleSystemRenderer>();
            return particles;
        }

        /// <summary>
        /// This is Child followed by activation. It is the only difference between the two helpers.
        /// </summary>
        static Transform Part(Transform parent, string name)
        {
            Transform part = Child(parent, name);
            part.gameObject.SetActive(true);
            return part;
        }
    }
}
