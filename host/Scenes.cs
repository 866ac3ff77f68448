/*
 * Registers a builder for each scene name and creates the startup, main menu and game scenes
 * entirely in code. Scenes.Register must run before a scene loads, and the game scene builder is
 * split across the partial class files. Child, Event and Serialized are the shared helpers. Child
 * creates an inactive child, Event wraps an FMOD path, and Serialized writes a field by
 * reflection.
 */
using System.Reflection;
using FMODUnity;
using MirrorNetworking;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// The UI scene gets an empty builder. The main menu builds the persistent managers first
        /// and then its screens.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register("Startup", BuildStartup);
            SceneManager.Register(FlowManager.MAIN_MENU_SCENE_NAME, () => { BuildMainMenu(); BuildMainMenuScreens(); });
            SceneManager.Register(FlowManager.UI_SCENE_NAME, () => { });
            SceneManager.Register(FlowManager.GAME_SCENE_NAME, BuildPlayerScene);
        }

        /// <summary>
        /// The disclaimer and throbber are inactive children of the startup scene object.
        /// </summary>
        static void BuildStartup()
        {
            new GameObject("Music").AddComponent<MusicManager>();

            var startupScene = new GameObject("Startup Scene").AddComponent<StartupScene>();
            startupScene.gamePreviewDisclaimer = Child(startupScene.transform, "Game Preview Disclaimer");
            startupScene.throbber = Child(startupScene.transform, "Throbber");
        }

        static void BuildMainMenu()
        {
            // The managers object survives scene loads through DontDestroyOnLoad. Once
            // FlowManager.instance is non-null, reloading the main menu must not build a second
            // set.
            if (FlowManager.instance != null)
            {
                return;
            }

            var managers = new GameObject("Managers");
            Object.DontDestroyOnLoad(managers);
            managers.AddComponent<MoodManager>().any = new MoodManager.Mood { environmentEvent = { eventReference = Event("event:/Ambience/Environment") } };
            var flowManager = managers.AddComponent<FlowManager>();
            flowManager._audioManager = managers.AddComponent<AudioManager>();
            flowManager._inputHandler = managers.AddComponent<InputHandler>();
            managers.AddComponent<MultiplayerManager>();
            flowManager.titleMusic.eventReference = Event("event:/Music/Title");
            flowManager.versionSetting = new BuildVersionSetting();
            flowManager.gameModeSettings = GameModeSetting.instance;
            // The default level is the first map, so the settings must list at least one map.
            flowManager.defaultLevel = flowManager.gameModeSettings.MapsToSelectFrom[0];
            flowManager.CatSounds = Child(managers.transform, "Cat Sounds").gameObject;
            flowManager.VoiceSounds = Child(managers.transform, "Voice Sounds").gameObject;
            // Fills indices 0 and 1, for example "event:/Ambience/Cat 0" and "event:/Ambience/Cat
            // 1". Both source arrays need at least two entries.
            for (int i = 0; i < 2; i++)
            {
                flowManager.CatSoundSources[i].eventReference = Event("event:/Ambience/Cat " + i);
                flowManager.VoiceSoundSources[i].eventReference = Event("event:/Ambience/Voices " + i);
            }

            // The player prefab is built as a child of the persistent managers object, so it
            // survives scene changes along with them.
            managers.AddComponent<TechNetworkManager>().playerPrefab = PlayerPrefab(managers.transform);
            managers.AddComponent<FakeNetworkAuthenticator>();
            managers.AddComponent<DiscordLobbyManager>();
            managers.AddComponent<NetworkConnector>();
            managers.AddComponent<TechTransportScreen>();
            managers.AddComponent<CustomNetworkDiscovery>();
        }

        /// <summary>
        /// The returned root comes from Child and stays inactive, so it serves as a template that
        /// is only activated on its instances. The avatar and name plate are activated explicitly
        /// inside it.
        /// </summary>
        static GameObject PlayerPrefab(Transform parent)
        {
            var body = Child(parent, "Player").gameObject;
            var networked = body.AddComponent<NetworkedPlayer>();
            networked.serverCrafting = body.AddComponent<PlayerCrafting>();
            networked.display = Child(body.transform, "Avatar").gameObject.AddComponent<NetworkedThirdPerson>();
            networked.display.gameObject.SetActive(true);
            networked.display.networkedPlayer = networked;
            Transform plate = Child(networked.display.transform, "Name Plate");
            plate.gameObject.SetActive(true);
            networked.display.nameDisplay = Child(plate, "Name").gameObject.AddComponent<TextMeshPro>();
            networked.display.nameIcon = Child(plate, "Icon").gameObject.AddComponent<SpriteRenderer>();
            Child(plate, "Host Name").gameObject.AddComponent<TextMeshPro>();

            // The first-person components are added before PlayerParts, which writes into them.
            // PingHud needs the uiParent that PlayerParts sets.
            var player = Child(body.transform, "First Person").gameObject.AddComponent<Player>();
            player.networkedPlayer = networked;
            player.crafting = networked.serverCrafting;
            player.fpcontroller = player.gameObject.AddComponent<PlayerFirstPersonController>();
            player.data = player.gameObject.AddComponent<PlayerData>();
            player.audio = player.gameObject.AddComponent<PlayerAudio>();
            player.interaction = player.gameObject.AddComponent<PlayerInteraction>();
            player.equipment = player.gameObject.AddComponent<PlayerEquipment>();
            player.toolbar = player.gameObject.AddComponent<PlayerToolbar>();
            player.djManager = player.gameObject.AddComponent<DJManager>();
            player.gameObject.AddComponent<PlayerQuestSystem>();
            PlayerParts(player);
            PingHud(player.uiParent);
            return body;
        }

        /// <summary>
        /// BuildWorldObjects looks up the MachineManager and World with FindObjectOfType, so both
        /// must exist before it runs.
        /// </summary>
        static void BuildPlayerScene()
        {
            new GameObject("State Manager").AddComponent<StateManager>();
            BuildMachines(new GameObject("Machine Manager").AddComponent<MachineManager>());
            new GameObject("VO Playback Manager").AddComponent<VOPlaybackManager>();
            new GameObject("Progression").AddComponent<ProgressionManager>();
            new GameObject("Console").AddComponent<SOAPI>();
            new GameObject("World").AddComponent<World>().bounds = new Bounds(Vector3.zero, new Vector3(2000f, 2000f, 2000f));
            BuildWorldObjects();
            new GameObject("Home").AddComponent<PlayerSpawnLocationData>().transform.position = new Vector3(0f, 10f, 0f);
            new GameObject("Context").AddComponent<GameContext>();
            BuildHud();
            PlayerSceneParts();
            BuildMenus();
        }

        /// <summary>
        /// Looks the field up on the component's runtime type, public or not. GetField does not
        /// return private fields declared on base classes, and a missing field yields null, so
        /// SetValue throws NullReferenceException. A value of the wrong type throws
        /// ArgumentException.
        /// </summary>
        static void Serialized(Component component, string field, object value)
        {
            component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
        }

        /// <summary>
        /// Only the path is set on the event reference.
        /// </summary>
        static EventReference Event(string path) => new EventReference { Path = path };

        /// <summary>
        /// worldPositionStays false keeps the new object at local zero under its parent. Leaving it
        /// inactive means components added later do not run Awake until it is activated.
        /// </summary>
        static Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.SetActive(false);
            return child.transform;
        }
    }
}
