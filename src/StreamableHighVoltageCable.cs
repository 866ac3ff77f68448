/*
 * Shapes a pooled high voltage cable from four points. RefreshWires places the object at the start
 * point, turns the caller's control points into Bezier handle offsets with SetControlPointHandles,
 * writes the four Curvy spline segments in local space, and refreshes the Curvy generator.
 * GenerateDeformedMesh then bends a source mesh along that spline into a new 32-bit-indexed mesh
 * and puts it on the deformed renderer's filter. Which source mesh is used, and whether the start
 * and end plugs and their colliders show, depends on whether the spline has fewer than four
 * control points.
 */
using FluffyUnderware.Curvy;
using FluffyUnderware.Curvy.Generator;
using FluffyUnderware.Curvy.Generator.Modules;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

public partial class StreamableHighVoltageCable : MonoBehaviour {
    public Mesh cableMesh;
    public MeshFilter meshFilter;
    public MeshRenderer deformedMeshRenderer;

    public BuildVolumeSpots buildVolumeSpots;
    public BuildRasterizedPath buildPath;

    /// <summary>
    /// Offsets handed to the deformer along with the source mesh; the z of the translation also
    /// pushes the start plug along the path's starting tangent.
    /// </summary>
    public float3 meshTranslationOffset;
    public Quaternion meshRotationOffset;
    public float3 meshScaleOffset;

    public MeshRenderer startPlug, endPlug;
    public Collider startPlugCollider, endPlugCollider;

    public CurvyGenerator curvyGenerator;
    public CurvySpline curvySpline;
    /// <summary>
    /// The segments RefreshWires positions and ApplyDeform bends the mesh along, in start, handle
    /// A, handle B, end order.
    /// </summary>
    public CurvySplineSegment startPt, controlPtA, controlPtB, endPt;

    public int poolSize;

    public const float BEZIER_CONSTANT_SMALL = 0.2f;
    public const float BEZIER_CONSTANT_BIG = 2f;

    public void Awake() {
        this.curvyGenerator.OnRefresh.AddListener(this.ahd);
        // Reading meshFilter.mesh gives this object its own mesh instance, which
        // GenerateDeformedMesh uses as the source when there are four or more control points.
        this.cableMesh = this.meshFilter.mesh;
    }

    public void OnDestroy() {
        this.curvyGenerator.OnRefresh.RemoveListener(this.ahd);
    }

    public void GenerateDeformedMesh() {
        Mesh deformedMesh = new Mesh {
            indexFormat = IndexFormat.UInt32,
        };

        // The tangent is normalized, so translation has a length equal to the z offset. Example: a
        // tangent of (0,0,4) with a z offset of 0.3 gives a translation of (0,0,0.3).
        var startPtDir = buildPath.Result.GetTangent(0).normalized;
        var translation = startPtDir * meshTranslationOffset.z;

        var backgroundWidth = 1f;
        var foregroundWidth = 1f;

        CurvySplineSegment start, b, c, end;
        Vector2 outMin, outMax, backgroundOutMin, backgroundOutMax, foregroundOutMin, foregroundOutMax;
        Mesh enabledMesh;

        // Fewer than four control points selects the short case, which needs at least two points
        // because index 1 is read. There the build-volume mesh is deformed, its ranges come from
        // build spots 0 and 5, and both plugs and their colliders are turned off.
        if (this.curvySpline.ControlPointCount < 4) {
            enabledMesh = this.buildVolumeSpots.Result;

            start = curvySpline.ControlPoints[0];

            b = curvySpline.ControlPoints[1];

            end = curvySpline.ControlPoints[curvySpline.ControlPoints.Count - 1];

            buildPath.Refresh();

            // With both widths at 1, every min row uses spot 0 x and every max row uses spot 5 x,
            // all with spot 0 y, so the background and foreground ranges match.
            outMin = new Vector2(buildVolumeSpots.Spots[0].x,
                                 buildVolumeSpots.Spots[0].y * foregroundWidth);

            outMax = new Vector2(buildVolumeSpots.Spots[5].x,
                                 buildVolumeSpots.Spots[0].y * foregroundWidth);

            backgroundOutMin = new Vector2(buildVolumeSpots.Spots[0].x,
                                 buildVolumeSpots.Spots[0].y * backgroundWidth);

            backgroundOutMax = new Vector2(buildVolumeSpots.Spots[5].x,
                                 buildVolumeSpots.Spots[0].y * backgroundWidth);

            foregroundOutMin = new Vector2(buildVolumeSpots.Spots[0].x,
                                 buildVolumeSpots.Spots[0].y * foregroundWidth);

            foregroundOutMax = new Vector2(buildVolumeSpots.Spots[5].x,
                                 buildVolumeSpots.Spots[0].y * foregroundWidth);


            startPlug.gameObject.SetActive(false);
            endPlug.gameObject.SetActive(false);
            startPlugCollider.enabled = false;
            endPlugCollider.enabled = false;

        } else {
            // Here the cable mesh is deformed and both plugs and their colliders are shown.
            enabledMesh = this.cableMesh;

            // Control point 1 and the second-to-last act as start and end, so the outermost points
            // of the spline are not plug positions.
            start = curvySpline.ControlPoints[1];
            b = curvySpline.ControlPoints[2];
            c = curvySpline.ControlPoints[3];
            end = curvySpline.ControlPoints[curvySpline.ControlPoints.Count - 2];

            curvySpline.HandleSize = 0f;

            // Ranges come from the cable mesh's bounds: background and foreground share the same
            // min (center x, center z) and max (max x, size z).
            outMax = new Vector2(enabledMesh.bounds.center.x,
                                 enabledMesh.bounds.center.z);

            outMin = new Vector2(enabledMesh.bounds.center.x,
                                 enabledMesh.bounds.size.z);

            backgroundOutMin = new Vector2(enabledMesh.bounds.center.x,
                                 enabledMesh.bounds.center.z);

            backgroundOutMax = new Vector2(enabledMesh.bounds.max.x,
                                 enabledMesh.bounds.size.z);

            foregroundOutMin = backgroundOutMin;

            foregroundOutMax = backgroundOutMax;

            startPlug.gameObject.SetActive(true);
            endPlug.gameObject.SetActive(true);
            startPlugCollider.enabled = true;
            endPlugCollider.enabled = true;
        }

        // The plug is first set to the start's local position and then overwritten in world space
        // with the start's world x and z, its Position.y and the tangent translation, so the world
        // assignment wins.
        var startY = start.Position.y;
        startPlug.transform.localPosition = start.LocalPosition;
        startPlugCollider.transform.localPosition = start.LocalPosition;
        this.startPlug.transform.position = (Vector3)translation +
            new Vector3(start.WorldPosition.x, startY, start.WorldPosition.z);
        this.startPlugCollider.transform.position = (Vector3)translation +
            new Vector3(start.WorldPosition.x, startY, start.WorldPosition.z);

        var baseDeformSpline = new _BaseDeformSpline();
        // The deformer gets the chosen source mesh, the four ranges and the translation, rotation
        // and scale offsets. It then writes into deformedMesh along startPt, controlPtA,
        // controlPtB and endPt, and Cleanup runs once the result is built.
        baseDeformSpline.SetMesh(enabledMesh, (Vector2)(new float2(backgroundOutMin.x, backgroundOutMin.y)),
                         new Vector2(backgroundOutMax.x, backgroundOutMax.y),
                         new Vector2(foregroundOutMin.x, foregroundOutMin.y),
                         new Vector2(foregroundOutMax.x, foregroundOutMax.y),
                         (Vector3)this.meshTranslationOffset, this.meshRotationOffset,
                         (Vector3)this.meshScaleOffset);

        baseDeformSpline.ApplyDeform(deformedMesh, backgroundOutMin, backgroundOutMax,
                                     foregroundOutMin, foregroundOutMax, 1f, this.startPt,
                                     this.controlPtA, this.controlPtB, this.endPt);

        // Bounds are recomputed after the vertices move, so culling uses the bent shape.
        deformedMesh.RecalculateBounds();

        // Set to 32-bit indices again after deformation, so vertex counts above 65535 stay
        // addressable.
        deformedMesh.indexFormat = IndexFormat.UInt32;

        baseDeformSpline.Cleanup();

        // Each call builds a new Mesh and puts it on the filter in place of the previous one.
        this.deformedMeshRenderer.GetComponent<MeshFilter>().sharedMesh = deformedMesh;
    }
    public void RefreshWires(Vector3 startPt, Vector3 controlA,
                               StreamedHologramData.MaterialType materialType, bool isHologram) {
    }

    public void RefreshWires(Vector3 startPt, Vector3 controlA, Vector3 controlB, Vector3 endPt,
                               StreamedHologramData.MaterialType materialType, bool isHologram) {
        // Rotation is reset to identity, so the inverse rotation below is identity and the local
        // positions are plain offsets from startPt, with startPt itself at the local origin.
        this.transform.SetPositionAndRotation(startPt, Quaternion.identity);
        SetControlPointHandles(startPt, controlA, controlB, endPt, out var startOut,
                                    out var controlAOut, out var controlBIn, out var endIn);

        Quaternion rotation = Quaternion.Inverse(this.transform.rotation);
        this.startPt.localPosition = rotation * (startPt - transform.position);
        // The handles are offsets from their attach points, so each is added back onto its point
        // before the cable's position is taken away.
        this.controlPtA.localPosition = rotation * (startPt + controlAOut - transform.position);
        // Example: startPt (0,0,0), endPt (10,0,0) and controlB (8,2,0) give a controlBIn of
        // (-2,2,0) and a local B of (8,2,0).
        this.controlPtB.localPosition = rotation * (endPt + controlBIn - transform.position);
        this.endPt.localPosition = rotation * (endPt - transform.position);

        // Regenerates the Curvy output from the moved points; GenerateDeformedMesh is not called
        // here.
        curvyGenerator.Refresh();
    }

    /// <summary>
    /// Out-handles are the control point minus the attach point, and in-handles are stubs 0.05 long
    /// pointing toward the other end. Example: A (0,0,0) and B (10,0,0) give controlAIn (0.05,0,0)
    /// and controlBOut (-0.05,0,0). RefreshWires binds these outputs by position, so only
    /// controlAOut and controlBIn reach the spline.
    /// </summary>
    public static void SetControlPointHandles(in Vector3 attachPointA, in Vector3 controlPointA, in Vector3 controlPointB, in Vector3 attachPointB,
                                              out Vector3 controlAIn, out Vector3 controlAOut, out Vector3 controlBIn, out Vector3 controlBOut) {

        controlAIn = (attachPointB - attachPointA).normalized / 20f;
        controlAOut = controlPointA - attachPointA;

        controlBOut = (attachPointA - attachPointB).normalized / 20f;
        controlBIn = controlPointB - attachPointB;
    }

    public void ahd(CurvyCGEventArgs a) {
    }
}
