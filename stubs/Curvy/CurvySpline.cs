// Stand-in for FluffyUnderware.Curvy.CurvySpline: holds its control points and interpolates a Catmull-Rom curve through them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        public List<CurvySplineSegment> ControlPoints { get; } = new List<CurvySplineSegment>();

        public int ControlPointCount => ControlPoints.Count;

        public float HandleSize { get; set; }

        public Vector3 Interpolate(float tf)
        {
            int count = ControlPoints.Count;
            if (count == 0)
            {
                return transform.position;
            }
            if (count == 1)
            {
                return ControlPoints[0].Position;
            }
            float scaled = Math.Clamp(tf, 0f, 1f) * (count - 1);
            int segment = Math.Min((int)scaled, count - 2);
            float t = scaled - segment;
            Vector3 p0 = ControlPoints[Math.Max(segment - 1, 0)].Position;
            Vector3 p1 = ControlPoints[segment].Position;
            Vector3 p2 = ControlPoints[segment + 1].Position;
            Vector3 p3 = ControlPoints[Math.Min(segment + 2, count - 1)].Position;
            float t2 = t * t;
            float t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }
}
