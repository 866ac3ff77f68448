// Stand-in for UnityEngine.Mesh and MeshFilter: mesh settings and bounds kept as values; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }

        public IndexFormat indexFormat { get; set; }

        public int subMeshCount { get; set; } = 1;

        /// <summary>
        /// Empty here, so bounds keep whatever was assigned, while Unity recomputes them from the
        /// vertices.
        /// </summary>
        public void RecalculateBounds()
        {
        }
    }

    public class MeshFilter : Component
    {
        Mesh assigned;
        bool ownsMesh;

        public Mesh sharedMesh
        {
            get => assigned;
            set
            {
                assigned = value;
                ownsMesh = false;
            }
        }

        public Mesh mesh
        {
            get
            {
                if (!ownsMesh)
                {
                    assigned = assigned == null ? new Mesh() : Object.Instantiate(assigned);
                    ownsMesh = true;
                }
                return assigned;
            }
            set
            {
                assigned = value;
                ownsMesh = true;
            }
        }
    }
}
