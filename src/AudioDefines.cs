/*
 * Holds the game's sound assignments in one ScriptableObject asset. Serialized PlayableAudioClip
 * fields cover build, erase and menu sounds, and FMOD EventReference fields cover UI sounds; each
 * is exposed through a read-only property. A static accessor loads the asset from Resources on
 * first use. Two reflection helpers list the object's instance fields so AudioManager can build a
 * name-to-clip table from them. The table's keys come from field names, not from the properties,
 * so renaming a field changes the key code must use.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using AudioSettings = Platform.Settings.AudioSettings;
using FMODUnity;

/// <summary>
/// The default asset name matches the Resources path used by instance below, so the asset only
/// loads that way if it keeps this name and sits inside a Resources folder.
/// </summary>
[CreateAssetMenu(fileName = "Audio Defines", menuName = "Defines/Audio Defines")]
public class AudioDefines : ScriptableObject {
	/// <summary>
	/// Header and Space only group fields in the Inspector; they have no effect on serialization or
	/// on the reflection lookup.
	/// </summary>
	[Header("Building UX SFX")]

	[SerializeField] public PlayableAudioClip _enterBuildMode;
	[SerializeField] public PlayableAudioClip _exitBuildMode;
	[SerializeField] public PlayableAudioClip _buildModeIdle;

	[Space(10f)]
	[SerializeField] public PlayableAudioClip _moveBuildingOnGrid;
	[SerializeField] public PlayableAudioClip _rotateBuildingOnGrid;

	[Space(10f)]
	[SerializeField] public PlayableAudioClip _buildClick;
	[SerializeField] public PlayableAudioClip _buildError;
	[SerializeField] public PlayableAudioClip _secondaryBuildClick;
	[SerializeField] public PlayableAudioClip _buildGoBack;
	[SerializeField] public PlayableAudioClip _buildSmall;
	[SerializeField] public PlayableAudioClip _buildLarge;

	[Space(10f)]
	[SerializeField] public PlayableAudioClip _enterEraseMode;
	[SerializeField] public PlayableAudioClip _exitEraseMode;
	[SerializeField] public PlayableAudioClip _eraseModeIdle;
	[SerializeField] public PlayableAudioClip _eraseClick;
	[SerializeField] public PlayableAudioClip _eraseObject;


	[Header("UI SFX")]

	[SerializeField] public PlayableAudioClip _error;

	[Space(10f)]
	[SerializeField] public PlayableAudioClip _mainMenu_NavigateTickFast;
	[SerializeField] public PlayableAudioClip _mainMenu_NavigateTickSlow;
	[SerializeField] public PlayableAudioClip _mainMenu_ClickOption;
	[SerializeField] public PlayableAudioClip _mainMenu_GoBack;
	[SerializeField] public PlayableAudioClip _mainMenu_StartGame;
	[SerializeField] public PlayableAudioClip _mainMenu_ToggleOn;
	[SerializeField] public PlayableAudioClip _mainMenu_ToggleOff;

	/// <summary>
	/// From here on the fields are EventReference values, not PlayableAudioClip. GetAllFieldInfo
	/// still returns them, but AudioManager's as-cast to PlayableAudioClip fails for them, so their
	/// table entries are null.
	/// </summary>
	[SerializeField] public EventReference _newGame_PresetSelect;

	[Space]
	[SerializeField] public EventReference _ui_buttonHover;
	[SerializeField] public EventReference _ui_buttonExit;
	[SerializeField] public EventReference _ui_dropdownOpen;
	[SerializeField] public EventReference _ui_dropdownClose;
	[SerializeField] public EventReference _ui_filterTabChange;
	[SerializeField] public EventReference _cipherScanFound;
	[SerializeField] public EventReference _cipherScanEmpty;

	/// <summary>
	/// For these clip properties the name is the field name minus its leading underscore, which is
	/// exactly the key AudioManager.CompileAudioClipLookup derives, so "buildClick" finds
	/// _buildClick.
	/// </summary>
	public PlayableAudioClip enterBuildMode => _enterBuildMode;
	public PlayableAudioClip exitBuildMode => _exitBuildMode;
	public PlayableAudioClip buildModeIdle => _buildModeIdle;

	public PlayableAudioClip moveBuildingOnGrid => _moveBuildingOnGrid;
	public PlayableAudioClip rotateBuildingOnGrid => _rotateBuildingOnGrid;

	public PlayableAudioClip buildClick => _buildClick;
	public PlayableAudioClip buildError => _buildError;
	public PlayableAudioClip secondaryBuildClick => _secondaryBuildClick;
	public PlayableAudioClip buildGoBack => _buildGoBack;
	public PlayableAudioClip buildSmall => _buildSmall;
	public PlayableAudioClip buildLarge => _buildLarge;

	public PlayableAudioClip enterEraseMode => _enterEraseMode;
	public PlayableAudioClip exitEraseMode => _exitEraseMode;
	public PlayableAudioClip eraseModeIdle => _eraseModeIdle;
	public PlayableAudioClip eraseClick => _eraseClick;
	public PlayableAudioClip eraseObject => _eraseObject;

	public PlayableAudioClip error => _error;

	public PlayableAudioClip mainMenu_NavigateTickFast => _mainMenu_NavigateTickFast;
	public PlayableAudioClip mainMenu_NavigateTickSlow => _mainMenu_NavigateTickSlow;
	public PlayableAudioClip mainMenu_ClickOption => _mainMenu_ClickOption;
	public PlayableAudioClip mainMenu_GoBack => _mainMenu_GoBack;
	public PlayableAudioClip mainMenu_StartGame => _mainMenu_StartGame;
	public PlayableAudioClip mainMenu_ToggleOn => _mainMenu_ToggleOn;
	public PlayableAudioClip mainMenu_ToggleOff => _mainMenu_ToggleOff;

	/// <summary>
	/// The key derived from this field is "newGame_PresetSelect", which differs in case from this
	/// property's name; its entry is null anyway because the field is an EventReference.
	/// </summary>
	public EventReference newGame_presetSelect => _newGame_PresetSelect;

	public EventReference ui_buttonHover => _ui_buttonHover;
	public EventReference ui_buttonExit => _ui_buttonExit;
	public EventReference ui_dropdownOpen => _ui_dropdownOpen;
	public EventReference ui_dropdownClose => _ui_dropdownClose;
	public EventReference ui_filterTabChange => _ui_filterTabChange;
	public EventReference cipherScanFound => _cipherScanFound;
	public EventReference cipherScanEmpty => _cipherScanEmpty;

	/// <summary>
	/// GetAllFieldInfo asks only for instance fields, so this static cache never appears in the
	/// lookup.
	/// </summary>
	public static AudioDefines _instance;
	public static AudioDefines instance {
		get {
			// Unity's overloaded null test also treats a destroyed asset as null, so the asset is
			// reloaded after an unload. If nothing exists at the path, Load returns null and every
			// later access tries again.
			if (_instance == null)
				_instance = Resources.Load<AudioDefines>("Audio Defines");
			return _instance;
		}
	}

	/// <summary>
	/// Names come back exactly as declared, underscore included, for every instance field rather
	/// than only clips.
	/// </summary>
	public List<string> GetAllAudioClipFieldNames() {
		List<string> fieldNames = new();

		FieldInfo[] fields = GetAllFieldInfo();

		foreach (FieldInfo fieldInfo in fields) {
			fieldNames.Add(fieldInfo.Name);
		}

		return fieldNames;
	}

	/// <summary>
	/// Returns public and non-public instance fields of the runtime type; static fields and
	/// properties are left out.
	/// </summary>
	public FieldInfo[] GetAllFieldInfo() {
		return this.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
	}
}
