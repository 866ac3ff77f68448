// Stand-in for FluffyUnderware.Curvy.CurvySpline: holds its control points.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySpline : MonoBehaviour
    {
        public List<CurvySplineSegment> ControlPoints { get; } = new List<CurvySplineSegment>();

        public int ControlPointCount => ControlPoints.Count;

        public float HandleSize { get; set; }
    }
}
