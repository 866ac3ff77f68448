/*
 * Looks up the On Belt and Terrain layer indices once, at type initialization.
 */
using UnityEngine;

public static class Layers
{
    public static readonly int onBelt = LayerMask.NameToLayer("On Belt");
    public static readonly int terrain = LayerMask.NameToLayer("Terrain");
}
