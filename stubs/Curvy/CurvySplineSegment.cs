// Stand-in for FluffyUnderware.Curvy.CurvySplineSegment: a control point of a spline, placed by its transform.
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySplineSegment : MonoBehaviour
    {
        public Vector3 localPosition
        {
            get => transform.localPosition;
            set => transform.localPosition = value;
        }

        public Vector3 LocalPosition => transform.localPosition;

        public Vector3 Position => transform.position;

        public Vector3 WorldPosition => transform.position;
    }
}
