/*
 * Moves a camera toward a point derived from a followed transform. FixedUpdatePos samples that
 * point at each physics step and keeps the previous and latest samples with their times.
 * SnapToPos, run in LateUpdate and once in Start, sets the position with SmoothDamp between the
 * two samples. The velocity and smoothTime fields are shared with UpdatePos and Slam.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour {

	public Transform followXfm;
	public float smoothTime;

	public Vector3 lastFixedUpdatePosition;
	public Vector3 nextFixedUpdatePosition;
	public float previousFixedTime;
	public float currentFixedTime;
	public float lastFixedFrameTimeStamp; // When the last fixed update happened
	public int numFixedFramesSinceRender;

	public Vector3 targetPosition;

	public Vector3 velocity;

	public void Start() {
		FixedUpdatePos();

		SnapToPos();
	}

	public void FixedUpdate() {
		FixedUpdatePos();
	}

	public void LateUpdate() {
		SnapToPos();
	}

	public Vector3 targetFixedUpdatePosition {
		get {
			// Places the target 24 units from followXfm along the direction toward the camera,
			// then pulls the height 70% toward followXfm. With the follow point at the origin and
			// the camera at (0,10,-10), the point is (0,16.97,-16.97) and y becomes 5.09.
			Vector3 pos = followXfm.position + ((transform.position - followXfm.position).normalized * 24);

			pos.y = Mathf.Lerp(pos.y, followXfm.position.y, 0.7f);

			return pos;
		}
	}

	public void FixedUpdatePos() {
		// Check if Unity accidentally calls FixedUpdate multiple times without rendering a frame
		if(lastFixedFrameTimeStamp == Time.time) {
			numFixedFramesSinceRender += 1;

			// We won't do anything to the targetPosition, since the last one has been overwritten
		}
		else {
			numFixedFramesSinceRender = 1;
		}

		lastFixedFrameTimeStamp = Time.time;

		lastFixedUpdatePosition = nextFixedUpdatePosition;

		nextFixedUpdatePosition = targetFixedUpdatePosition;
		previousFixedTime = currentFixedTime;
		currentFixedTime = Time.time;
	}

	public void SnapToPos() {
		float t = (Time.time - currentFixedTime) / (currentFixedTime - previousFixedTime);

		Vector3 interpolatedFixedUpdatePosition = Vector3.SmoothDamp(nextFixedUpdatePosition, lastFixedUpdatePosition, ref velocity, smoothTime);

		transform.position = interpolatedFixedUpdatePosition;
	}

	public void UpdatePos() {
		transform.position = Vector3.SmoothDamp(targetPosition, followXfm.position, ref velocity, smoothTime);
	}

	public void Slam() {
		// Adds a downward push to the shared SmoothDamp velocity, which the next SnapToPos or
		// UpdatePos call consumes.
		velocity += Vector3.down * 3f;
	}
}
