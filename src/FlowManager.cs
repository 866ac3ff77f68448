using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using GameAnalyticsSDK;
using Mirror;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.SceneManagement;
using Voxeland5;
using static PersistentDataManager;

public partial class FlowManager : MonoBehaviour
{
	public static FlowManager instance;
	public BuildVersionSetting versionSetting;

	[SerializeField]
	public AudioManager _audioManager;

	public AudioManager audioManager
	{
		get
		{
			return _audioManager;
		}
	}

	public FMODAudioSource titleMusic;

	public static bool isTransitioning;
	public static bool isSinglePlayerGame;
	public static bool isQuitting;
	public static string sessionGUID;

	public static bool isReplayMode;
	public static bool isEditorDebugMode;

	public ScreenType currentScreen;

	[SerializeField]
	public InputHandler _inputHandler;
	public InputHandler inputHandler
	{
		get
		{
			return _inputHandler;
		}
	}

	public LevelDefinition defaultLevel;
	public LevelDefinition curLevel;
	public List<LevelDefinition> altLevels;

	[NonSerialized]
	public SaveState _saveToLoad = null;

	[NonSerialized]
	public bool _joinAsClient;

	public bool useController;

	public bool _showMultiplayerMenus;
	public bool showMultiplayerMenus
	{
		get
		{
			return _showMultiplayerMenus;
		}
	}

    public static bool shouldShowWarningMessage;

	public SceneList uiScenes;

	public enum ScreenType
	{
		Any,
		MainMenu,
		Game
	}

	public List<SaveState.GameModeSettingSaveInfo> _newGameSettingsOverride = new List<SaveState.GameModeSettingSaveInfo>();

	public int _presetId = -1;
	public bool _isPresetModified = false;

	public GameModeSetting gameModeSettings;

	public const string LOADING_SCENE_NAME = "Loading";
	public const string MAIN_MENU_SCENE_NAME = "Main Menu";
	public const string GAME_SCENE_NAME = "Player Scene";
	public const string UI_SCENE_NAME = "UI";
	public const string VOXELAND_SCENE_NAME = "Voxeland Scene";

	public FMOD.Studio.PARAMETER_ID gameLoadingStatusAudioParamId;

	public readonly List<string> partialMessages = new List<string>();

	public GameModePreset CurrentPreset
	{
		get
		{
			return gameModeSettings.Presets[0];
		}
	}

	public void Awake()
	{
		_audioManager.Initialize();
		titleMusic.Init();
		
		_inputHandler.Initialize();
		var descriptio = MoodManager.INSTANCE.any.environmentEvent.eventDescription;

		descriptio.getParameterDescriptionByName("GameLoadStatus", out var desc);
		gameLoadingStatusAudioParamId = desc.id;
		MoodManager.INSTANCE.any.environmentEvent.eventInstance.setParameterByName("GameLoadStatus", 0f, true);
		
		_multiplayerManager ??= FindObjectOfType<MultiplayerManager>();
		_multiplayerManager._inputHandler = _inputHandler;
		
		instance = this;
	}

	// Start is called before the first frame update
	public void Start()
	{
		#if UNITY_EDITOR
		if (EditorApplication.isPlaying)
		#endif
		{
			isQuitting = false;

			var sceneToLoad = SceneManager.GetActiveScene();

			if (sceneToLoad.name == UI_SCENE_NAME)
			{
				currentScreen = ScreenType.Any;
			}
			else if (sceneToLoad.name == MAIN_MENU_SCENE_NAME)
			{
				currentScreen = ScreenType.MainMenu;
				PlayMainMenuMusic();
			}
			else if (sceneToLoad.name == GAME_SCENE_NAME)
			{
				Debug.LogWarning("Scene 'Game' loaded when game should be started from title.");
				currentScreen = ScreenType.Game;
			}
		}
	}

	// Update is called once per frame
	public void Update()
	{

	}

	public bool OnStartQuit()
	{
		return true;
	}

	public static void LoadScreen(ScreenType targetScreenType, Action callback = null)
	{
		instance.StartCoroutine(instance.LoadScreenCoroutine(targetScreenType, callback));
	}

	public static void ClearGameState()
	{
		if (Player.instance != null)
		{
			Destroy(Player.instance.gameObject);
			Player._instance = null;
		}
		StateManager _stateManager = StateManager.GetStateManager();
		if (_stateManager != null)
		{
			DestroyImmediate(_stateManager.gameObject);
		}
	}

	public IEnumerator LoadScreenCoroutine(ScreenType targetScreen, Action callback = null)
	{
		if (isTransitioning)
		{
			Debug.LogError($"Already transitioning to {targetScreen}");
			yield break;
		}
		isTransitioning = true;

		var needsToInit = currentScreen == ScreenType.Any;
		var sceneToLoad = targetScreen == ScreenType.MainMenu ? MAIN_MENU_SCENE_NAME : (needsToInit ? UI_SCENE_NAME : GAME_SCENE_NAME);

		var previousScreenType = currentScreen;
		currentScreen = targetScreen;

		if (targetScreen == ScreenType.MainMenu)
		{
			TechTransport.LeaveRoom();
			NetworkManager.singleton.StopHost();
		}

		if (sceneToLoad != UI_SCENE_NAME)
		{
			yield return SceneManager.UnloadSceneAsync(previousScreenType == ScreenType.MainMenu ? MAIN_MENU_SCENE_NAME : GAME_SCENE_NAME);
			yield return SceneManager.LoadSceneAsync(sceneToLoad, LoadSceneMode.Additive);
			if (callback != null)
				callback();
		}

		if (needsToInit)
		{
			var loadAsyncOp = SceneManager.LoadSceneAsync(UI_SCENE_NAME, LoadSceneMode.Additive);
			while (loadAsyncOp != null && !loadAsyncOp.isDone)
				yield return null;
		}

		EventSystem.current.NotifyListeners(EVENT.FinishedLoadingScreen, this, new IEventParams<ScreenType>(targetScreen));

		if (targetScreen == ScreenType.MainMenu)
			PlayMainMenuMusic();

		isTransitioning = false;
	}

	public void ShowLoadingScreenLevelInfo()
	{
		if (curLevel == null)
			return;

		var promptIndex = UnityEngine.Random.Range(0, curLevel.loadingScreenPrompts.Length);

		EventSystem.current.NotifyListeners(
			EVENT.SetLoadingScreenLevelPrompt,
			this,
			new IEventParams<string>(curLevel.loadingScreenPrompts[promptIndex])
		);
	}

	public void ToggleShowMultiplayer()
	{
		bool shouldShowMultiplayer = true;

		const string BUILD_PATH = "Build";
		if (Directory.Exists(BUILD_PATH))
		{
			var investigatorTitles = ReplayIO.ReadTitleFile(BUILD_PATH);
			var investigatorTitlesGUID = ReplayIO.ReadTitleGUIDFile(BUILD_PATH);
			var targetGUID = EncryptionUtility.SHAHash("Game");

			for (int i = 0; i < investigatorTitles.Length; i++)
			{
				if (targetGUID == investigatorTitlesGUID[i])
				{
					shouldShowMultiplayer = false;
					break;
				}
			}

			Debug.Log(shouldShowMultiplayer ? "Build Directory - Shows Multiplayer" : "Demo Build Directory - No Multiplayer");
		}
		else
		{
			Debug.Log("No Build Directory - Shows Multiplayer");
		}

		_showMultiplayerMenus = shouldShowMultiplayer;

		EventSystem.current.NotifyListeners(EVENT.ShowMultiplayerSettingChanged, this);
	}

	/// <summary> Loads initial save data for a join game (fires when new info on a partial message is received). </summary>
	public bool LoadInitialSaveDataFromServer(string partialData, int index, int numTotal)
	{
		if (_saveToLoad != null)
		{
			return false;
		}

		partialMessages.Add(partialData);

		if (index + 1 < numTotal)
		{
			return false;
		}

		var realSave = SaveStateFileUtility.DecompressToSaveState(partialMessages, out SaveState unzippedState);

		if (realSave != null && unzippedState != null)
		{
			unzippedState.inRAM = true;
			_saveToLoad = unzippedState;
		}

		partialMessages.Clear();

		if (realSave != null && unzippedState != null)
		{
			MenuSystem.Close(MenuType.Pause);
			LoadScreen(ScreenType.Game, () => LoadSaveGame(unzippedState, null, true));
			return true;
		}

		return false;
	}

	public static void QuitToMainMenu(bool shouldAutosave = false)
	{
		for (int i = 0; i < GenericMachine._instances.Count; i++)
		{
			var behaviourPool = GenericMachine._instances[i]._behaviourPool;
			for (int j = 0; j < behaviourPool.Length; j++)
			{
				behaviourPool[j]._hasCachedIsBlocked = false;
			}
		}

		if (shouldAutosave && Player.instance != null && SessionIsSinglePlayer())
		{
			Player.instance.data.SaveGame();
		}

		if (EventSystem.current != null)
		{
			EventSystem.current.NotifyListeners(EVENT.SpecificScreenClosing, ScreenType.Game);
		}

		LoadScreen(ScreenType.MainMenu);
	}

	/// <summary> Loads main menu. </summary>
	public static void LoadMainMenu()
	{
		MenuSystem.OpenMenu(MenuType.MainMenu, null, false);
	}

	public static void PlayMainMenuMusic()
	{
		instance.titleMusic.Play();
	}

	/// <summary> Loads a save game (called when one is selected in load game screen). </summary>
	public static void LoadSaveGame(SaveState loadingState, Action callback = null, bool asClient = false)
	{
		isSinglePlayerGame = !asClient;

		var targetSetting = SettingsMap.instance.GetSettingOfType<WeatherSetting>();

		if (loadingState != null)
		{
			SaveState.instance = loadingState;
			instance._presetId = loadingState.presetId;
			targetSetting.Apply(loadingState.worldSettings[SettingsMap.settingsRef[typeof(WeatherSetting)]].value);
		}

		if (!asClient)
		{
			NetworkConnector.instance.currentLobbyConnector?.CreateLobby();
			GameAnalytics.NewDesignEvent(
				"LoadGame",
				new Dictionary<string, object>()
					{
						{
							"worldName", loadingState.name
						},
						{
							"day", loadingState.day
						},
						{
							"SessionGUID", sessionGUID
						}
					}
			);
		}


		instance._saveToLoad = loadingState;
		MenuSystem.Close(MenuType.Pause);

		bool hasSaveFile = loadingState != null && loadingState.inRAM;
		instance.StartCoroutine(instance.InitializeInventoryAndPrebuiltMachines(hasSaveFile));
	}

	public static void StartNewGame(Action callback = null)
	{
		MenuSystem.Close(MenuType.Pause);
		isSinglePlayerGame = true;

		GameAnalytics.NewDesignEvent(
			"NewGame",
			new Dictionary<string, object>()
			{
				{
					"SessionGUID", sessionGUID
				}
			}
		);

		NetworkConnector.instance.currentLobbyConnector?.CreateLobby();
		StateManager.GetStateManager().InitializeNewGame(callback);
	}

	public static void JoinGameAsClient(Action callback = null)
	{
		LoadSaveGame(null, callback, true);
	}

	public bool SetCurrentLevelByName(string name)
	{
		if (defaultLevel.name == name)
		{
			SetCurrentLevel(defaultLevel);

			return true;
		}

		foreach (var level in altLevels)
		{
			if (level.name == name)
			{
				SetCurrentLevel(level);

				return true;
			}
		}

		return false;
	}

	public void SetCurrentLevel(LevelDefinition level)
	{
		curLevel = level;
	}

	public void SetNewGameCustomSettings(List<SaveState.GameModeSettingSaveInfo> gameModeOverrides, int presetId, bool isPresetModified)
	{
		_newGameSettingsOverride = gameModeOverrides;
		_presetId = presetId;
		_isPresetModified = isPresetModified;
	}

	/// <summary> Sets mode of cat sounds (used in settings and old saves). </summary>
	/// <param name="isOn">Determines if sound source should be turned on or off. </param>
	public static void SetCatSoundsMode(bool isOn)
	{
		instance.CatSounds.SetActive(isOn);
		var catSounds = instance.CatSoundSources;

		if (isOn)
		{
			catSounds[0].Init();
			catSounds[0].Play();

			catSounds[1].Init();
			catSounds[1].Play();
		}
		else
		{
			catSounds[0].Destroy();
			catSounds[1].Destroy();
		}
	}

	/// <summary> Sets mode of voice sounds (used in settings and old saves). </summary>
	/// <param name="isOn">Determines if sound source should be turned on or off. </param>
	public static void SetVoiceSoundsMode(bool isOn)
	{
		instance.VoiceSounds.SetActive(isOn);
		var voiceSounds = instance.VoiceSoundSources;

		if (isOn)
		{
			voiceSounds[0].Init();
			voiceSounds[0].Play();

			voiceSounds[1].Init();
			voiceSounds[1].Play();
		}
		else
		{
			voiceSounds[0].Destroy();
			voiceSounds[1].Destroy();
		}
	}

	public IEnumerator EmergencyRefreshVoxels()
	{
		int freezeVoxelsCameraIndex = -1;

		if (!(Camera.main.gameObject.GetComponent<VoxHiddenSimple>() is VoxHiddenSimple voxelFreezer))
		{
			voxelFreezer = Camera.main.gameObject.AddComponent<VoxHiddenSimple>();
			freezeVoxelsCameraIndex = 0;
		}
		else if (Voxeland.activeCameras.IndexOf(Camera.main) is int index && index >= 0)
		{
			freezeVoxelsCameraIndex = index;
		}

		voxelFreezer.TryRestartFreezing();

		yield return null;

		OneTimeChunkShaderOverride.StartOverride();

		yield return null;

		Camera.main.gameObject.GetComponent<VoxHiddenSimple>().enabled = freezeVoxelsCameraIndex == 0;

		if (freezeVoxelsCameraIndex > 0)
		{
			Voxeland.activeCameras[freezeVoxelsCameraIndex].gameObject.GetComponent<VoxHiddenSimple>().enabled = false;
		}

		MenuSystem.Close(MenuType.Settings);
	}
}
