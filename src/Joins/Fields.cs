/*
 * Caches shader property ids for noise, ambient, fog and depth-fog parameters, so materials can be
 * set by integer id instead of by string each time. The ids are computed once, when the class is
 * initialized, and Unity maps the same name to the same id for the whole session, so every
 * material can share them.
 */
using UnityEngine;

namespace Joins
{
    public static class Fields
    {
        /// <summary>
        /// Noise layers have four speeds, plus start and end distances and a parallax value.
        /// </summary>
        public static readonly int noise1SpeedId = Shader.PropertyToID("_Noise1Speed");
        public static readonly int noise2SpeedId = Shader.PropertyToID("_Noise2Speed");
        public static readonly int noise3SpeedId = Shader.PropertyToID("_Noise3Speed");
        public static readonly int noise4SpeedId = Shader.PropertyToID("_Noise4Speed");
        public static readonly int noiseDistanceStartsId = Shader.PropertyToID("_NoiseDistanceStarts");
        public static readonly int noiseDistanceEndsId = Shader.PropertyToID("_NoiseDistanceEnds");
        public static readonly int noiseParallaxId = Shader.PropertyToID("_NoiseParallax");
        /// <summary>
        /// Ambient terms are split by surface: floor, wall and ceiling.
        /// </summary>
        public static readonly int ambientFloorId = Shader.PropertyToID("_AmbientFloor");
        public static readonly int ambientWallId = Shader.PropertyToID("_AmbientWall");
        public static readonly int ambientCeilingId = Shader.PropertyToID("_AmbientCeiling");
        /// <summary>
        /// Ground fog and cloud fog each have near and far emission and colour properties.
        /// </summary>
        public static readonly int nearGroundFogEmissionId = Shader.PropertyToID("_NearGroundFogEmission");
        public static readonly int nearGroundFogColorsId = Shader.PropertyToID("_NearGroundFogColors");
        public static readonly int farGroundFogEmissionId = Shader.PropertyToID("_FarGroundFogEmission");
        public static readonly int farGroundFogColorsId = Shader.PropertyToID("_FarGroundFogColors");
        public static readonly int nearCloudFogEmissionId = Shader.PropertyToID("_NearCloudFogEmission");
        public static readonly int nearCloudFogColorsId = Shader.PropertyToID("_NearCloudFogColors");
        public static readonly int farCloudFogEmissionId = Shader.PropertyToID("_FarCloudFogEmission");
        public static readonly int farCloudFogColorsId = Shader.PropertyToID("_FarCloudFogColors");
        /// <summary>
        /// Opacity of the fog drawn over terrain.
        /// </summary>
        public static readonly int terrainFogOpacityId = Shader.PropertyToID("_TerrainFogOpacity");
        /// <summary>
        /// Depth fog has four layer colours and a final colour, then a start distance, an end
        /// distance and a falloff.
        /// </summary>
        public static readonly int depthFogLayer1ColorId = Shader.PropertyToID("_DepthFogLayer1Color");
        public static readonly int depthFogLayer2ColorId = Shader.PropertyToID("_DepthFogLayer2Color");
        public static readonly int depthFogLayer3ColorId = Shader.PropertyToID("_DepthFogLayer3Color");
        public static readonly int depthFogLayer4ColorId = Shader.PropertyToID("_DepthFogLayer4Color");
        public static readonly int depthFogFinalColorId = Shader.PropertyToID("_DepthFogFinalColor");
        public static readonly int depthFogStartDistanceId = Shader.PropertyToID("_DepthFogStartDistance");
        public static readonly int depthFogEndDistanceId = Shader.PropertyToID("_DepthFogEndDistance");
        public static readonly int depthFogDistanceFalloffId = Shader.PropertyToID("_DepthFogDistanceFalloff");
    }
}
