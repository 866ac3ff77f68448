// Stand-in for UnityEngine.Camera: a perspective camera whose viewport conversions are real math from its placement and lens; main is the first active and enabled one.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        const float NearClipPlane = 0.3f;

        /// <summary>
        /// Takes the first enabled camera and ignores tags; Unity returns the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Array.Find(Object.FindObjectsOfType<Camera>(), camera => camera.enabled);

        public float fieldOfView { get; set; } = 60f;

        public float farClipPlane { get; set; } = 1000f;

        public float aspect { get; set; } = 16f / 9f;

        float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360.0);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = local.z * TanHalfFov;
            return new Vector3(0.5f + 0.5f * local.x / (height * aspect), 0.5f + 0.5f * local.y / height, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float height = position.z * TanHalfFov;
            var local = new Vector3((position.x - 0.5f) * 2f * height * aspect, (position.y - 0.5f) * 2f * height, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ViewportPointToRay(Vector3 pos)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(pos.x, pos.y, NearClipPlane));
            return new Ray(origin, (origin - transform.position).normalized);
        }
    }
}
