// Stand-in for FluffyUnderware.Curvy.Generator.Modules._BaseDeformSpline: bends a source mesh along four spline points; the result keeps the bounds the bent mesh covers.
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator.Modules
{
    public class _BaseDeformSpline
    {
        Mesh source;
        Vector3 scale = Vector3.one;

        public void SetMesh(Mesh mesh, Vector2 backgroundMin, Vector2 backgroundMax, Vector2 foregroundMin, Vector2 foregroundMax, Vector3 translation, Quaternion rotation, Vector3 scale)
        {
            source = mesh;
            this.scale = scale;
        }

        public void ApplyDeform(Mesh target, Vector2 backgroundMin, Vector2 backgroundMax, Vector2 foregroundMin, Vector2 foregroundMax, float strength, CurvySplineSegment start, CurvySplineSegment controlA, CurvySplineSegment controlB, CurvySplineSegment end)
        {
            Vector3 min = start.Position;
            Vector3 max = start.Position;
            foreach (CurvySplineSegment point in new[] { controlA, controlB, end })
            {
                min = new Vector3(Mathf.Min(min.x, point.Position.x), Mathf.Min(min.y, point.Position.y), Mathf.Min(min.z, point.Position.z));
                max = new Vector3(Mathf.Max(max.x, point.Position.x), Mathf.Max(max.y, point.Position.y), Mathf.Max(max.z, point.Position.z));
            }
            Vector3 thickness = source == null ? Vector3.zero : Vector3.Scale(source.bounds.size, scale) * strength;
            target.bounds = new Bounds((min + max) * 0.5f, max - min + thickness);
        }

        public void Cleanup()
        {
            source = null;
        }
    }
}
