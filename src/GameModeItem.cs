/*
 * Asset holding the inspector-authored data for one game mode setting. It covers the localised
 * text and icon shown in the settings menu, the setting type and UI control it drives, its default
 * value and slider range, and an optional machine link.
 */
using JetBrains.Annotations;
using NaughtyAttributes;
using UnityEngine;

/// <summary>
/// This is what defines a game mode setting in the UI and its gameplay representation.
/// </summary>
public partial class GameModeItem : UniqueIdScriptableObject
{
        /// <summary>
        /// ReadOnly only blocks editing in the inspector, and code can still write these fields.
        /// </summary>
        [Header("Display Information")]
        [Tooltip("Localised then shown to player in the Settings menu")]
        [ReadOnly] public string DisplayName;
        [Tooltip("The main category for this setting - tab in the UI.\nLocalised and shown to players.")]
        [ReadOnly] public string Category;
        [Tooltip("Subcategory - a title within the category tab itself.\nLocalised and shown to players.")]
        [ReadOnly] public string SubCategory;
        [Tooltip("Localised then shown to player in the Settings menu"), ReadOnly, TextArea(4, 6)] 
        public string TooltipInfo;
        [Tooltip("Shown next to the help text.\nIf there's a machine set it will use its icon (unless overridden here)")]
        public Sprite DisplayIcon;
        
        [Header("Gameplay")]
        [Tooltip("Determines what the setting actually does in code"), ReadOnly]
        public EGameModeSettingType Setting;
        [Tooltip("The control type in the UI"), ReadOnly]
        public EGameModeSettingControlType ControlType;
        [Tooltip("How the value is displayed in the UI"), ReadOnly]
        public EGameModeSettingValueFormat ValueFormat; //its for how the value should be displayed
        [Tooltip("Default value for this setting.\nNOTE can be overridden for machine-specific settings"), ReadOnly]
        public float DefaultValue;
        /// <summary>
        /// MinValue, MaxValue and ValueIncrements together set the slider positions: for example, 0
        /// to 2 in steps of 0.5 gives 0, 0.5, 1, 1.5 and 2.
        /// </summary>
        [Tooltip("Minimum value for the UI"), ReadOnly]
        public float MinValue;
        [Tooltip("Maximum value for the UI"), ReadOnly]
        public float MaxValue;
        [Tooltip("How much each slider \"step\" is"), ReadOnly]
        public float ValueIncrements;

        [Header("Machine Info")]
        public BuilderInfo MachineInfo;
        public EGameModeFieldName DefaultValueFieldName;
        
        [Header("Status")] 
        [Tooltip("Will be marked as true when the setting is implemented.")]
        public bool isImplemented;
        /// <summary>
        /// HideInInspector hides the field, but Unity still serializes it, so the value stays with
        /// the asset.
        /// </summary>
        [HideInInspector] public int Priority;
}
