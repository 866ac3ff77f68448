// Stand-in for FluffyUnderware.Curvy.Generator.CGPath: a path rasterized into points, with the direction along it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy.Generator
{
    public class CGPath
    {
        public List<Vector3> Positions { get; } = new List<Vector3>();

        public Vector3 GetTangent(float tf)
        {
            if (Positions.Count < 2)
            {
                return Vector3.zero;
            }
            int segment = Math.Min((int)(Math.Clamp(tf, 0f, 1f) * (Positions.Count - 1)), Positions.Count - 2);
            return (Positions[segment + 1] - Positions[segment]).normalized;
        }
    }
}
