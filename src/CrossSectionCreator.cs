/*
 * Component that holds the settings, camera and textures for cross-section rendering; the
 * inspector limits numSections to 2–12, and perVoxelDimensions defaults to 20 by 20.
 */
using UnityEngine;

public class CrossSectionCreator : MonoBehaviour
{
    [SerializeField]
    [Range(2, 12)]
    public int numSections;

    [SerializeField]
    public bool flipCamera = false;

    [SerializeField]
    public Vector2Int perVoxelDimensions = new Vector2Int(20, 20);

    [SerializeField]
    public BuilderInfo info;

    [Space(10)]
    [SerializeField]
    public Material crossSectionMaterial;

    [SerializeField]
    public Camera cam;

    public RenderTexture rt;

    public Texture2D tex;
}
