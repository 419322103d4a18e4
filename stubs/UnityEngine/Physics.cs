// Stand-in for the Unity engine: the camera's projection and a plain physics (bounds overlap,
// raycasts, gravity and velocity, trigger and collision messages; no collision response).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>
        /// When no enabled camera is tagged MainCamera, this falls back to any other enabled
        /// camera, whereas Unity's Camera.main returns null in that case.
        /// </summary>
        public static Camera main =>
            Host.LiveObjects().SelectMany(g => g._components).OfType<Camera>()
                .Where(c => c._enabled).OrderBy(c => c.tag == "MainCamera" ? 0 : 1).FirstOrDefault();

        float Tan => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float half = Screen.height / 2f;
            return new Vector3(Screen.width / 2f + l.x / l.z / Tan * half, half + l.y / l.z / Tan * half, l.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            float half = Screen.height / 2f;
            var local = new Vector3((s.x - Screen.width / 2f) / half * Tan, (s.y - half) / half * Tan, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    public struct Bounds
    {
        public Vector3 min, max;
        public Vector3 center => (min + max) / 2;
        public bool Intersects(Bounds b) =>
            min.x <= b.max.x && b.min.x <= max.x && min.y <= b.max.y && b.min.y <= max.y && min.z <= b.max.z && b.min.z <= max.z;

        internal static Bounds Around(IEnumerable<Vector3> points)
        {
            var list = points.ToList();
            return new Bounds
            {
                min = new Vector3(list.Min(p => p.x), list.Min(p => p.y), list.Min(p => p.z)),
                max = new Vector3(list.Max(p => p.x), list.Max(p => p.y), list.Max(p => p.z)),
            };
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Vector3 center;
        public abstract Bounds bounds { get; }

        protected Bounds BoxBounds(Vector3 size)
        {
            var corners = new List<Vector3>();
            for (int i = 0; i < 8; i++)
                corners.Add(transform.TransformPoint(center + new Vector3(
                    (i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2)));
            return Bounds.Around(corners);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        public override Bounds bounds => BoxBounds(size);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public override Bounds bounds => BoxBounds(Vector3.one * radius * 2);
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        public override Bounds bounds
        {
            get
            {
                Vector3 size = Vector3.one * radius * 2;
                float length = Math.Max(height, radius * 2);
                if (direction == 0) size.x = length; else if (direction == 1) size.y = length; else size.z = length;
                return BoxBounds(size);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Active() =>
            Host.LiveObjects().SelectMany(g => g._components).OfType<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity) =>
            Raycast(ray.origin, ray.direction, out hit, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity)
        {
            hit = new RaycastHit();
            direction = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Active())
            {
                // Enter gives 0 when the origin lies inside a collider's bounds, so that collider
                // is hit at distance 0, whereas Unity's Raycast does not report colliders the ray
                // starts inside.
                float? t = Enter(c.bounds, origin, direction);
                if (t.HasValue && t.Value <= best)
                {
                    best = t.Value;
                    hit = new RaycastHit { collider = c, distance = t.Value, point = origin + direction * t.Value };
                }
            }
            return hit.collider != null;
        }

        // Slab test: the distance at which the ray enters the box, if it does.
        static float? Enter(Bounds b, Vector3 o, Vector3 d)
        {
            float tMin = 0, tMax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f) { if (oo[i] < lo[i] || oo[i] > hi[i]) return null; continue; }
                float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return null;
            }
            return tMin;
        }

        internal static void Step(float dt)
        {
            List<Component> components = Host.LiveObjects().SelectMany(g => g._components).ToList();
            foreach (Rigidbody rb in components.OfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                rb.transform.position += rb.velocity * dt;
            }

            List<Collider> colliders = components.OfType<Collider>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Any pair of enabled colliders on different roots gets messages here, with or
                    // without a Rigidbody, whereas Unity sends them only when at least one of the
                    // pair has a Rigidbody.
                    if (a.transform.root == b.transform.root || !a.bounds.Intersects(b.bounds)) continue;
                    now.Add((a, b));
                    bool first = !touching.Contains((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = first ? "OnTriggerEnter" : "OnTriggerStay";
                        Tell(a, message, b);
                        Tell(b, message, a);
                    }
                    else if (first)
                    {
                        Tell(a, "OnCollisionEnter", new Collision { collider = b });
                        Tell(b, "OnCollisionEnter", new Collision { collider = a });
                    }
                }
            // OnTriggerExit, OnCollisionStay and OnCollisionExit are never sent, unlike in Unity,
            // and pairs that stop overlapping simply drop out of touching.
            touching = now;
        }

        static void Tell(Collider c, string message, object arg)
        {
            if (c._destroyed) return;
            foreach (MonoBehaviour mb in c.gameObject._components.OfType<MonoBehaviour>().ToList()) Messages.Send(mb, message, arg);
        }
    }
}
