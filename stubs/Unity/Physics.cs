// Stand-in for the Unity physics (UnityEngine.Collider, BoxCollider, CharacterController, Rigidbody, Physics, RaycastHit):
// colliders are world-aligned boxes, no simulation; triggers are found by box overlap each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Each collider becomes a box around its transformed center, LocalSize times the absolute
    /// lossy scale, with rotation ignored; Raycast keeps the nearest slab entry among non-trigger
    /// colliders.
    /// </summary>
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        internal void WorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(LocalCenter);
            Vector3 s = transform.lossyScale;
            Vector3 half = Vector3.Scale(LocalSize, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))) * 0.5f;
            min = c - half;
            max = c + half;
        }

        internal bool Live { get { return !destroyed && enabled && go.inScene && !go.destroyed && go.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, height, radius * 2); } }

        /// <summary>
        /// A blocked move puts the controller back at its start instead of sliding along the
        /// obstacle as Unity's CharacterController does; the solids are non-trigger colliders
        /// without a Rigidbody, under another root and not already overlapped.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 from = transform.position;
            var solid = new List<Collider>();
            foreach (Collider c in Engine.AllColliders())
                if (!c.isTrigger && c.GetComponent<Rigidbody>() == null && c.transform.root != transform.root && !Physics.Overlap(this, c))
                    solid.Add(c);
            transform.position = from + motion;
            if (solid.Exists(c => Physics.Overlap(this, c))) transform.position = from;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;

        /// <summary>
        /// Empty here, unlike Unity, which applies the force to the body.
        /// </summary>
        public void AddForce(Vector3 force) { }

        public void Sleep() { velocity = Vector3.zero; }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d.sqrMagnitude == 0) return false;
            float best = float.PositiveInfinity;
            bool found = false;
            foreach (Collider c in Engine.AllColliders())
            {
                if (c.isTrigger) continue;
                Vector3 min, max;
                c.WorldBox(out min, out max);
                float t;
                int axis;
                if (!Slab(origin, d, min, max, out t, out axis) || t > best) continue;
                best = t;
                found = true;
                Vector3 n = Vector3.zero;
                n[axis] = d[axis] > 0 ? -1 : 1;
                hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
            }
            return found;
        }

        // Entry distance of the ray into the box; false when missed or when the origin is inside.
        static bool Slab(Vector3 o, Vector3 d, Vector3 min, Vector3 max, out float tEnter, out int axis)
        {
            tEnter = float.NegativeInfinity;
            axis = 0;
            float tExit = float.PositiveInfinity;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                if (o[i] <= min[i] || o[i] >= max[i]) inside = false;
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tEnter) { tEnter = t1; axis = i; }
                if (t2 < tExit) tExit = t2;
            }
            return !inside && tEnter <= tExit && tEnter >= 0;
        }

        internal static bool Overlap(Collider a, Collider b)
        {
            Vector3 amin, amax, bmin, bmax;
            a.WorldBox(out amin, out amax);
            b.WorldBox(out bmin, out bmax);
            for (int i = 0; i < 3; i++)
                if (amax[i] < bmin[i] || bmax[i] < amin[i]) return false;
            return true;
        }
    }
}
