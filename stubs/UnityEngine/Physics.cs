// Stand-in for the Unity engine: colliders, Ray and RaycastHit.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        internal Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            float length = direction.magnitude;
            this.direction = length > 0f ? direction / length : direction;
        }
    }

    public struct RaycastHit
    {
        internal Vector3 point;
        internal float distance;
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public bool isTrigger { get; set; }

        /// <summary>World-space box around the collider.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        /// <summary>Casts the ray against the collider's world bounds (slab test) up to maxDistance.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Bounds b = bounds;
            Vector3 min = b.min, max = b.max;
            float near = 0f, far = maxDistance;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-12f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            hitInfo.distance = near;
            hitInfo.point = ray.origin + ray.direction * near;
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public BoxCollider() { size = new Vector3(1f, 1f, 1f); }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }

        /// <summary>The box of the eight transformed corners.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 e = size * 0.5f;
                Bounds b = new Bounds(transform.TransformPoint(center - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
                return b;
            }
        }
    }

    public sealed class TerrainCollider : Collider { }
}
