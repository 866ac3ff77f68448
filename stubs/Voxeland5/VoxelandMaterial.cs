// Stand-in for Voxeland5.VoxelandMaterial and the texture set of a chunk material: the textures, colour and tiling of one terrain material.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Voxeland5
{
    public class VoxelandMaterial
    {
        public Texture2D textureA;
        public Texture2D textureA_variation;
        public Texture2D textureB;
        public Texture2D textureB_variation;
        public Texture2D[] extraTextures;
        public Color color;
        public bool colorize;
        public float tiling = 1f;
        public Texture2D normal;
        public Texture2D displacement;
        public Texture2D reflectionMask;
        public Texture2D specularMask;
        public Texture2D emissionTex;
        public Texture2D grassDensityColor;
        public Texture2D grassShapeIndexMask;
        public Texture2D grassDensityMask;

        public VoxelandMaterial(Texture2D textureA, Texture2D textureA_variation, Texture2D textureB, Texture2D textureB_variation)
        {
            this.textureA = textureA;
            this.textureA_variation = textureA_variation;
            this.textureB = textureB;
            this.textureB_variation = textureB_variation;
        }

        public void SetAnisoTextureFlags(int flags)
        {
        }
    }

    public class TexturesSet
    {
        public List<VoxelandMaterial> materials = new List<VoxelandMaterial>();
    }

    public static class MaterialTexturesSet
    {
        static readonly ConditionalWeakTable<Material, TexturesSet> sets = new ConditionalWeakTable<Material, TexturesSet>();

        public static TexturesSet GetTexturesSet(this Material material) => sets.GetValue(material, m => new TexturesSet());
    }
}
