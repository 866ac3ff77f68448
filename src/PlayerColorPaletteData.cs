/*
 * Serializable palette data; both colors default to white and the materials stay null until
 * assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerColorPaletteData
{
    public Color namePlateColorNew = Color.white;
    public Color mapPipColorNew = Color.white;
    public Material regularMaterialHolder;
    public Material outlineMaterialHolder;
    public Material regularHologramMaterialHolder;
}
