using Rewired.ComponentControls;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Defines glyphs that show up on input buttons duing gameplay.
/// </summary>
public class ButtonMappingsUI : MonoBehaviour
{
    /// <summary>
    /// Defined groups of button prompts.
    /// </summary>
    [Tooltip("Defined groups of button prompts.")]
    public List<ButtonMappingSet> buttonMappingSets;
}
