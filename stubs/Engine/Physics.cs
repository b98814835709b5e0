// Stand-in for the game engine's ray casting (UnityEngine.Physics, Ray, RaycastHit, BoxCollider, SphereCollider).
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        /// <summary>
        /// This always gives the collider's transform. Unity gives the transform of the attached
        /// Rigidbody when there is one.
        /// </summary>
        public Transform transform { get { return collider is null ? null : collider.transform; } }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Distance along the (normalized) ray to where it enters this collider; a ray that starts
        // inside or misses gives false.
        internal abstract bool Intersect(Ray ray, out float distance, out Vector3 normal);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 s = t.lossyScale;
            if (s.x == 0 || s.y == 0 || s.z == 0)
            {
                return false;
            }
            // The ray in the box's own space; the transform is affine, so the ray parameter
            // there is still the world distance.
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            float[] oa = { o.x, o.y, o.z };
            float[] da = { d.x, d.y, d.z };
            float[] ca = { center.x, center.y, center.z };
            float[] ha = { Math.Abs(size.x) / 2, Math.Abs(size.y) / 2, Math.Abs(size.z) / 2 };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float min = ca[i] - ha[i], max = ca[i] + ha[i];
                if (Math.Abs(da[i]) < 1e-12f)
                {
                    if (oa[i] < min || oa[i] > max)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (min - oa[i]) / da[i], t2 = (max - oa[i]) / da[i];
                float enterSign = -1;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    enterSign = 1;
                }
                if (t1 > tNear)
                {
                    tNear = t1;
                    axis = i;
                    sign = enterSign;
                }
                tFar = Math.Min(tFar, t2);
            }
            if (axis < 0 || tNear > tFar || tNear < 0)
            {
                return false;
            }
            distance = tNear;
            Vector3 local = new Vector3(axis == 0 ? sign : 0, axis == 1 ? sign : 0, axis == 2 ? sign : 0);
            normal = (t.rotation * local).normalized;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 c = t.TransformPoint(center);
            float r = Math.Abs(radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float k = Vector3.Dot(oc, oc) - r * r;
            if (k < 0)
            {
                return false;
            }
            float disc = b * b - k;
            if (disc < 0)
            {
                return false;
            }
            float hit = -b - (float)Math.Sqrt(disc);
            if (hit < 0)
            {
                return false;
            }
            distance = hit;
            normal = (ray.origin + ray.direction * hit - c).normalized;
            return true;
        }
    }

    public static class Physics
    {
        // Nearest hit among the enabled box and sphere colliders of active objects.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Only this overload exists, with no maximum distance, layer mask or trigger option,
            // so every enabled collider counts at any distance. Unity's default mask skips the
            // Ignore Raycast layer.
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in EngineHost.ActiveComponents<Collider>())
            {
                if (!c.enabled || !c.Intersect(ray, out float distance, out Vector3 normal))
                {
                    continue;
                }
                if (!found || distance < hitInfo.distance)
                {
                    found = true;
                    hitInfo.distance = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                    hitInfo.normal = normal;
                    hitInfo.collider = c;
                }
            }
            return found;
        }
    }
}
