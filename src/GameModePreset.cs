/*
 * Asset describing one selectable preset, with display text and images, loading screen overrides,
 * an optional map, and a list of setting overrides.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

[CreateAssetMenu(menuName = "Defines/Game Modes/Preset")]
public partial class GameModePreset : UniqueIdScriptableObject
{
        [Header("Display Information")]
        [ReadOnly] public string DisplayName;
        [ReadOnly] public string DisplaySubTitle;
        public Sprite CapsuleImage;
        [Tooltip("Only used for presets displayed on the main screen")]
        public Sprite CapsuleImageWhenCustom;
        [ReadOnly, TextArea(3, 7)] public string HelpText;
        [Tooltip("Whether this preset shows up on the main New Game screen.\nShould only be used if it's verified and tested!"), ReadOnly]
        public bool ShowOnMainScreen;
        
        [Header("Loading Screen")]
        [Tooltip("If left empty will use the map's background image")]
        public Sprite LoadingScreenBackground;
        [ReadOnly, Tooltip("If left empty will use the map's text"), TextArea(3, 6)]
        public string LoadingScreenText;
        
        [Header("Overrides")]
        public LevelDefinition Map; //Can be set to null if this doesnt "override" the map
        /// <summary>
        /// Each entry pairs a setting type with a single float value, whatever that setting's value
        /// type is.
        /// </summary>
        [ReadOnly]
        public List<PresetOverride> Settings;

        public const int ID_STANDARD = 0;

        /// <summary>
        /// Hidden from the inspector but still serialized with the asset.
        /// </summary>
        [HideInInspector] public int Priority;

        [Serializable]
        public struct PresetOverride
        {
                public EGameModeSettingType Setting;
                public float Value;
        }
}
