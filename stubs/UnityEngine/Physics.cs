// Stand-in for UnityEngine.Physics: ray and overlap queries answered from the enabled colliders on active objects.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's enum also has Collide, which this stub lacks. Here UseGlobal always lets triggers
    /// through, which matches Unity only while Physics.queriesHitTriggers keeps its default of
    /// true.
    /// </summary>
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1
    }

    public struct RaycastHit
    {
        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            this.collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Collider collider { get; }

        public Vector3 point { get; }

        public Vector3 normal { get; }

        /// <summary>
        /// Unity makes distance public, but here only this assembly can read it.
        /// </summary>
        internal float distance { get; }

        public Transform transform => collider == null ? null : collider.transform;
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            Vector3 direction = ray.direction.normalized;
            foreach (Collider collider in Colliders(layerMask, queryTriggerInteraction))
            {
                if (collider.Raycast(ray.origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance && (hitInfo.collider == null || distance < hitInfo.distance))
                {
                    hitInfo = new RaycastHit(collider, ray.origin + direction * distance, normal, distance);
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask, QueryTriggerInteraction.UseGlobal))
            {
                if (collider.Overlaps(position, radius))
                {
                    found.Add(collider);
                }
            }
            return found.ToArray();
        }

        static IEnumerable<Collider> Colliders(int layerMask, QueryTriggerInteraction triggers)
        {
            foreach (Collider collider in Engine.FindAll<Collider>(false))
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0 && !(collider.isTrigger && triggers == QueryTriggerInteraction.Ignore))
                {
                    yield return collider;
                }
            }
        }
    }
}
