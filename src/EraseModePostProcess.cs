/*
 * Runs a full-screen post effect after opaque geometry renders. Four rays are cast from a slightly
 * shifted camera position through the terrain proxy toward the far-plane frustum corners. Their
 * results and that origin are handed to the material, which is then blitted from source to
 * destination.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class EraseModePostProcess : MonoBehaviour
{

	[SerializeField]
	private Camera camera;

	[SerializeField]
	private Material eraseModeEffect;

	[ImageEffectOpaque]
	void OnRenderImage(RenderTexture src, RenderTexture dst)
	{
		EraseModePostProcess.RaycastCornerBlit(camera, src, dst, eraseModeEffect);
	}

	//This method is based from: https://forum.unity.com/threads/wordspace-reconstruction-with-post-processing.516690/
	public static void RaycastCornerBlit (Camera camera, RenderTexture source, RenderTexture dest, Material mat)
	{
		// The origin is nudged by fixedDeltaTime along the ray through one viewport corner, and
		// the low two frame-count bits pick that corner: frames 0, 1, 2, 3 use (0,0), (1,0),
		// (0,1), (1,1), then repeat.
		Vector3 originalPos = camera.gameObject.transform.position + Time.fixedDeltaTime * camera.ViewportPointToRay(new Vector3((Time.frameCount & 1) == 0 ? 0f : 1f, (Time.frameCount & 2) == 0 ? 0f : 1f, 0f)).direction.normalized;
		// Compute Frustum Corners
		float camFar = camera.farClipPlane;
		float camFov = camera.fieldOfView;
		float camAspect = camera.aspect;
		
		Matrix4x4 frustumCorners = Matrix4x4.identity;
		
		float fovWHalf = camFov * 0.5f;
		
		// For a 60 degree field of view this is tan 30° ≈ 0.577, so toTop has that length and
		// toRight is 0.577 times the aspect.
		float tan_fov = Mathf.Tan( fovWHalf * Mathf.Deg2Rad );
		
		Vector3 toRight = camera.transform.right * tan_fov * camAspect;
		Vector3 toTop = camera.transform.up * tan_fov;

		Vector3 topLeft = (camera.transform.forward - toRight + toTop).normalized * camFar;
		Vector3 topRight = (camera.transform.forward + toRight + toTop).normalized * camFar;
		Vector3 bottomRight = (camera.transform.forward + toRight - toTop).normalized * camFar;
		Vector3 bottomLeft = (camera.transform.forward - toRight - toTop).normalized * camFar;
		
		// Rows are set top-left, top-right, bottom-left, bottom-right, which differs from the
		// declaration order above.
		frustumCorners.SetRow (0, TerrainProxy.instance.RaycastManipulator(originalPos, topLeft, camFar));
		frustumCorners.SetRow (1, TerrainProxy.instance.RaycastManipulator(originalPos, topRight, camFar));
		frustumCorners.SetRow (2, TerrainProxy.instance.RaycastManipulator(originalPos, bottomLeft, camFar));
		frustumCorners.SetRow (3, TerrainProxy.instance.RaycastManipulator(originalPos, bottomRight, camFar));
		
		mat.SetMatrix ("_FrustumCornersWS", frustumCorners);
		// The three-argument Vector4 constructor leaves w at zero.
		mat.SetVector ("_CameraWS", new Vector4(originalPos.x, originalPos.y, originalPos.z));
		
		Graphics.Blit (source, dest, mat);

		
	}
}
