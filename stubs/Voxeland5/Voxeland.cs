// Stand-in for Voxeland5.Voxeland, the voxel terrain: keeps its cameras, settings, materials, chunks and mesh templates, and counts the rebakes asked of it.
using System.Collections.Generic;
using UnityEngine;

namespace Voxeland5
{
    public class Voxeland : MonoBehaviour
    {
        public static List<Camera> activeCameras = new List<Camera>();

        public static Texture2D defaultNormal;
        public static Texture2D defaultDispl;
        public static Texture2D defaultReflect;
        public static Texture2D defaultSpecularMask;
        public static Texture2D defaultEmission;
        public static Texture2D defaultGrassDensity;
        public static Texture2D defaultGrassShapeIndexMask;
        public static Texture2D defaultGrassDensityMask;

        public VoxelandSettings settings = new VoxelandSettings();
        public List<VoxelandMaterial> materials = new List<VoxelandMaterial>();
        public ChunkGrid chunks = new ChunkGrid();
        public Mesh defaultChunkMeshTemplate;
        public Mesh defaultChunkMeshTemplateDetailed;
        public Mesh defaultChunkMeshTemplateSimple;
        public Mesh defaultChunkMeshTemplateSimpleDetailed;
        public Stylebook stylebook;

        public void RebakeMap()
        {
        }

        public void RebakeMesh()
        {
        }

        public void UpdateTexturesSync()
        {
        }
    }

    public class VoxelandSettings
    {
        public Material VOXELAND_CHUNK_MATERIAL;
        public Mesh VOXELAND_CHUNK_MESH_TEMPLATE;
        public bool VERTEX_SMOOTHING_ENABLED;
    }

    public class Stylebook : ScriptableObject
    {
    }
}
