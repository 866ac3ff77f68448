// Stand-in for UnityEngine.Collider and its box, sphere and capsule shapes: the shapes the physics queries test against.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        /// <summary>
        /// Internal hook for the stub's physics queries; Unity's public Collider.Raycast instead
        /// takes a Ray and a maximum distance and fills a RaycastHit.
        /// </summary>
        internal virtual bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        internal virtual bool Overlaps(Vector3 point, float radius) => false;

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));

        internal static bool RaySphere(Vector3 origin, Vector3 direction, Vector3 center, float radius, out float distance)
        {
            Vector3 offset = origin - center;
            float b = Vector3.Dot(offset, direction);
            float c = Vector3.Dot(offset, offset) - radius * radius;
            float h = b * b - c;
            distance = h < 0f ? 0f : -b - (float)Math.Sqrt(h);
            return h >= 0f && c > 0f && distance >= 0f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Vector3 o = transform.InverseTransformPoint(origin) - center;
            Vector3 d = transform.InverseTransformPoint(origin + direction) - center - o;
            float[] po = { o.x, o.y, o.z };
            float[] pd = { d.x, d.y, d.z };
            float[] half = { size.x * 0.5f, size.y * 0.5f, size.z * 0.5f };
            float near = float.NegativeInfinity;
            float far = float.PositiveInfinity;
            int axis = 0;
            float sign = 0f;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= Math.Abs(po[i]) <= half[i];
                if (Math.Abs(pd[i]) < 1e-9f)
                {
                    if (Math.Abs(po[i]) > half[i])
                    {
                        far = float.NegativeInfinity;
                    }
                    continue;
                }
                float t1 = (-half[i] - po[i]) / pd[i];
                float t2 = (half[i] - po[i]) / pd[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                    sign = pd[i] > 0f ? -1f : 1f;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            var local = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            normal = (transform.rotation * local).normalized;
            return !inside && near <= far && near >= 0f;
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            Vector3 local = transform.InverseTransformPoint(point) - center;
            var clamped = new Vector3(
                Math.Max(-size.x * 0.5f, Math.Min(size.x * 0.5f, local.x)),
                Math.Max(-size.y * 0.5f, Math.Min(size.y * 0.5f, local.y)),
                Math.Max(-size.z * 0.5f, Math.Min(size.z * 0.5f, local.z)));
            return (transform.TransformPoint(clamped + center) - point).magnitude <= radius;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return radius * MaxAbs(MaxAbs(scale.x, scale.y), scale.z);
            }
        }

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Vector3 c = transform.TransformPoint(center);
            bool hit = RaySphere(origin, direction, c, WorldRadius, out distance);
            normal = (origin + direction * distance - c).normalized;
            return hit;
        }

        internal override bool Overlaps(Vector3 point, float radius) => (transform.TransformPoint(center) - point).magnitude <= WorldRadius + radius;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public int direction { get; set; } = 1;

        void Segment(out Vector3 a, out Vector3 b, out float worldRadius)
        {
            Vector3 scale = transform.lossyScale;
            float[] s = { Math.Abs(scale.x), Math.Abs(scale.y), Math.Abs(scale.z) };
            worldRadius = radius * Math.Max(s[(direction + 1) % 3], s[(direction + 2) % 3]);
            float half = Math.Max(0f, height * s[direction] * 0.5f - worldRadius);
            var axis = new Vector3(direction == 0 ? 1f : 0f, direction == 1 ? 1f : 0f, direction == 2 ? 1f : 0f);
            Vector3 c = transform.TransformPoint(center);
            Vector3 worldAxis = (transform.rotation * axis).normalized;
            a = c - worldAxis * half;
            b = c + worldAxis * half;
        }

        static Vector3 Closest(Vector3 a, Vector3 b, Vector3 point)
        {
            Vector3 ab = b - a;
            float length = Vector3.Dot(ab, ab);
            return length < 1e-12f ? a : a + ab * Math.Max(0f, Math.Min(1f, Vector3.Dot(point - a, ab) / length));
        }

        internal override bool Raycast(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            distance = float.PositiveInfinity;
            normal = Vector3.zero;
            if ((Closest(a, b, origin) - origin).magnitude <= r)
            {
                return false;
            }
            Vector3 ba = b - a;
            Vector3 oa = origin - a;
            float baba = Vector3.Dot(ba, ba);
            float bard = Vector3.Dot(ba, direction);
            float baoa = Vector3.Dot(ba, oa);
            float qa = baba - bard * bard;
            float qb = baba * Vector3.Dot(oa, direction) - baoa * bard;
            float qc = baba * Vector3.Dot(oa, oa) - baoa * baoa - r * r * baba;
            float h = qb * qb - qa * qc;
            if (qa > 1e-9f && h >= 0f)
            {
                float t = (-qb - (float)Math.Sqrt(h)) / qa;
                float y = baoa + t * bard;
                if (t >= 0f && y > 0f && y < baba)
                {
                    distance = t;
                }
            }
            foreach (Vector3 end in new[] { a, b })
            {
                if (RaySphere(origin, direction, end, r, out float t) && t < distance)
                {
                    distance = t;
                }
            }
            if (float.IsPositiveInfinity(distance))
            {
                return false;
            }
            Vector3 point = origin + direction * distance;
            normal = (point - Closest(a, b, point)).normalized;
            return true;
        }

        internal override bool Overlaps(Vector3 point, float radius)
        {
            Segment(out Vector3 a, out Vector3 b, out float r);
            return (Closest(a, b, point) - point).magnitude <= r + radius;
        }
    }
}
