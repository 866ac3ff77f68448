/*
 * Writes a base colour into a material property block, along with an emission colour whose RGB is
 * scaled by the emission intensity.
 */
using UnityEngine;

namespace ModApi.Graphics
{
    public static class GraphicApiUtility
    {
        public static void SetVectorHDR(MaterialPropertyBlock block, int emissionId, int colorsId, ParticleSystem.MinMaxCurve emission, ParticleSystem.MinMaxGradient colors)
        {
            Color color = colors.color;
            float intensity = emission.constant;
            block.SetVector(colorsId, new Vector4(color.r, color.g, color.b, color.a));
            // Alpha is not scaled; for example, colour (1, 0.5, 0, 1) with intensity 2 gives (2,
            // 1, 0, 1).
            block.SetVector(emissionId, new Vector4(color.r * intensity, color.g * intensity, color.b * intensity, color.a));
        }
    }
}
