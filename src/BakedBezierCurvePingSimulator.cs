/*
 * Draws a Bezier curve through the control points into a LineRenderer by sampling it at evenly
 * spaced parameters.
 */
using UnityEngine;

public class BakedBezierCurvePingSimulator : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public Vector3[] points;
    public int segments = 20;

    public Vector3 Evaluate(float t)
    {
        Vector3[] work = (Vector3[])points.Clone();
        // De Casteljau evaluation: repeated lerps on a copy, so points stays unchanged; this works
        // for any number of control points.
        for (int level = work.Length - 1; level > 0; level--)
        {
            for (int i = 0; i < level; i++)
            {
                work[i] = Vector3.Lerp(work[i], work[i + 1], t);
            }
        }
        return work[0];
    }

    public void ResetLine()
    {
        if (lineRenderer == null || points == null || points.Length == 0)
        {
            return;
        }
        // Writes segments + 1 positions, so 20 segments sample t = 0, 0.05, ..., 1.
        for (int i = 0; i <= segments; i++)
        {
            lineRenderer.SetPosition(i, Evaluate((float)i / segments));
        }
        lineRenderer.enabled = true;
    }
}
