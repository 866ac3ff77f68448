using FMODUnity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("Startup", BuildStartup);
            SceneManager.Register(FlowManager.MAIN_MENU_SCENE_NAME, () => { BuildMainMenu(); BuildMainMenuScreens(); });
            SceneManager.Register(FlowManager.UI_SCENE_NAME, () => { });
            SceneManager.Register(FlowManager.GAME_SCENE_NAME, BuildPlayerScene);
        }

        static void BuildStartup()
        {
            new GameObject("Music").AddComponent<MusicManager>();

            var startupScene = new GameObject("Startup Scene").AddComponent<StartupScene>();
            startupScene.gamePreviewDisclaimer = Child(startupScene.transform, "Game Preview Disclaimer");
            startupScene.throbber = Child(startupScene.transform, "Throbber");
        }

        static void BuildMainMenu()
        {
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
            flowManager.gameModeSettings = GameModeSetting.instance;
            flowManager.defaultLevel = flowManager.gameModeSettings.MapsToSelectFrom[0];
            flowManager.CatSounds = Child(managers.transform, "Cat Sounds").gameObject;
            flowManager.VoiceSounds = Child(managers.transform, "Voice Sounds").gameObject;
            for (int i = 0; i < 2; i++)
            {
                flowManager.CatSoundSources[i].eventReference = Event("event:/Ambience/Cat " + i);
                flowManager.VoiceSoundSources[i].eventReference = Event("event:/Ambience/Voices " + i);
            }
        }

        static void BuildPlayerScene()
        {
            new GameObject("State Manager").AddComponent<StateManager>();
            new GameObject("Machine Manager").AddComponent<MachineManager>().machineDefinitions.Add(Resources.Load<NexusDefinition>("Nexus Definition"));
            new GameObject("VO Playback Manager").AddComponent<VOPlaybackManager>();
            new GameObject("Progression").AddComponent<ProgressionManager>();
            new GameObject("Console").AddComponent<SOAPI>();
            new GameObject("World").AddComponent<World>().bounds = new Bounds(Vector3.zero, new Vector3(2000f, 2000f, 2000f));
            new GameObject("Home").AddComponent<PlayerSpawnLocationData>().transform.position = new Vector3(0f, 10f, 0f);

            var body = new GameObject("Player");
            var networked = body.AddComponent<NetworkedPlayer>();
            networked.serverInventory = new ServerInventory(networked);
            networked.display = Child(body.transform, "Avatar").gameObject.AddComponent<NetworkedThirdPerson>();
            networked.display.gameObject.SetActive(true);
            networked.display.networkedPlayer = networked;
            var player = body.AddComponent<Player>();
            player.networkedPlayer = networked;
            player.fpcontroller = body.AddComponent<PlayerFirstPersonController>();
            player.data = body.AddComponent<PlayerData>();
            player.audio = body.AddComponent<PlayerAudio>();
            player.interaction = body.AddComponent<PlayerInteraction>();
            player.equipment = body.AddComponent<PlayerEquipment>();
            player.toolbar = body.AddComponent<PlayerToolbar>();
            player.djManager = body.AddComponent<DJManager>();
            body.AddComponent<PlayerQuestSystem>();
        }

        static EventReference Event(string path) => new EventReference { Path = path };

        static Transform Child(Transform parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            child.SetActive(false);
            return child.transform;
        }
    }
}
