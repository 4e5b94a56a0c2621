// Stand-in for the engine's physics: upright capsules, boxes, rays, gravity and the landing of a body
// on a box's top. Bodies don't collide with each other.
using System;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        // How far along the ray it is met, or -1: missed, or it holds the ray's start.
        internal virtual float Distance(Vector3 origin, Vector3 dir)
        {
            return -1;
        }
    }

    // Radius 0.5, 2 high from its object's position.
    public class CapsuleCollider : Collider
    {
        /// <summary>
        /// The capsule runs from the position to 2 above it; Unity's default capsule is centered on
        /// the position, from 1 below to 1 above.
        /// </summary>
        internal override float Distance(Vector3 origin, Vector3 dir)
        {
            Vector3 p = origin - transform.position;
            float a = dir.x * dir.x + dir.z * dir.z, b = p.x * dir.x + p.z * dir.z, c = p.x * p.x + p.z * p.z - 0.25f;
            if (a == 0 || b * b - a * c < 0 || c <= 0 && p.y >= 0 && p.y <= 2)
            {
                return -1;
            }
            float t = (-b - MathF.Sqrt(b * b - a * c)) / a, y = p.y + dir.y * t;
            return t >= 0 && y >= 0 && y <= 2 ? t : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size;

        internal override float Distance(Vector3 origin, Vector3 dir)
        {
            Vector3 min = transform.position + center - size * 0.5f;
            float[] lo = { min.x, min.y, min.z }, hi = { min.x + size.x, min.y + size.y, min.z + size.z };
            float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
            float near = 0, far = float.MaxValue;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                inside &= o[i] >= lo[i] && o[i] <= hi[i];
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, float.IsNaN(t1) ? 0 : Math.Min(t1, t2));
                far = Math.Min(far, float.IsNaN(t1) ? float.MaxValue : Math.Max(t1, t2));
            }
            return inside || near > far ? -1 : near;
        }
    }

    public enum ForceMode { Impulse }

    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezeRotationX = 1, FreezeRotationZ = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Stored but never read: nothing here rotates a body, unlike Unity, where constraints
        /// limit rotation.
        /// </summary>
        public RigidbodyConstraints constraints;

        // Mass 1: an impulse adds to the velocity.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += force;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction * (1 / direction.magnitude);
            foreach (Collider c in Engine.Components<Collider>())
            {
                float t = c.Distance(origin, dir);
                if (t >= 0 && t <= maxDistance)
                {
                    maxDistance = t;
                    hitInfo.transform = c.transform;
                }
            }
            return hitInfo.transform != null;
        }

        // Gravity moves each body; one whose own collider is on lands on a box's top under it.
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody body in Engine.Components<Rigidbody>())
            {
                Transform t = body.transform;
                float before = t.position.y;
                body.velocity += Vector3.up * (-9.81f * deltaTime);
                t.position += body.velocity * deltaTime;
                Collider own = body.GetComponent<Collider>();
                if (own == null || !own.enabled)
                {
                    continue;
                }
                foreach (BoxCollider box in Engine.Components<BoxCollider>())
                {
                    Vector3 c = box.transform.position + box.center, p = t.position;
                    float top = c.y + box.size.y / 2;
                    // Only a body crossing a box's top from above, within its x and z extent, is
                    // stopped; sides and bottoms don't block, unlike Unity's collisions.
                    if (before >= top && p.y < top && Math.Abs(p.x - c.x) <= box.size.x / 2 && Math.Abs(p.z - c.z) <= box.size.z / 2)
                    {
                        t.position = new Vector3(p.x, top, p.z);
                        body.velocity = Vector3.zero;
                    }
                }
            }
        }
    }
}
