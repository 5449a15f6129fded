// Stand-in for the engine's physics and camera (UnityEngine.Collider, CharacterController, Physics,
// Ray, RaycastHit, Camera): every collider is an axis-aligned box and the ground is flat at height 0.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public bool isTrigger;

        internal virtual Vector3 Size => size;
        internal Vector3 Min => transform.position + center - Size * 0.5f;
        internal Vector3 Max => transform.position + center + Size * 0.5f;

        internal bool Overlaps(Collider other)
        {
            Vector3 min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
            return Enumerable.Range(0, 3).All(i => min[i] <= otherMax[i] && otherMin[i] <= max[i]);
        }

        // Distance at which the ray enters the box; a ray that starts inside it does not enter it.
        internal float? Enter(Ray ray)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 min = Min, max = Max;
            for (int i = 0; i < 3; i++)
            {
                float origin = ray.origin[i], direction = ray.direction[i];
                if (direction == 0f)
                {
                    if (origin < min[i] || origin > max[i])
                        return null;
                    continue;
                }
                float t1 = (min[i] - origin) / direction, t2 = (max[i] - origin) / direction;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near > 0f && near <= far ? near : null;
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;
        public bool isGrounded { get; private set; }
        private readonly HashSet<Collider> _inside = new HashSet<Collider>();

        internal override Vector3 Size => new Vector3(radius * 2f, height, radius * 2f);

        /// <summary>
        /// Unlike the engine's CharacterController, the motion is applied in full: no collider
        /// blocks it and there are no slopes or steps. Only the ground at height 0 stops it,
        /// isGrounded just means being at that height, and no collision flags are returned.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            isGrounded = p.y <= 0f;
            if (isGrounded)
                p.y = 0f;
            transform.position = p;

            foreach (Collider zone in Engine.Components<Collider>().Where(c => c.isTrigger))
            {
                bool inside = Overlaps(zone);
                if (inside == _inside.Contains(zone))
                    continue;
                if (inside)
                    _inside.Add(zone);
                else
                    _inside.Remove(zone);
                foreach (MonoBehaviour script in zone.GetComponents<MonoBehaviour>())
                    script.Send(inside ? "OnTriggerEnter" : "OnTriggerExit", this);
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // The nearest solid box of an active object that the ray enters within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // Trigger boxes are skipped here, while the engine's raycasts hit triggers by default
            // unless queries are set to ignore them.
            foreach (Collider c in Engine.Components<Collider>().Where(c => !c.isTrigger))
                if (c.Enter(ray) is float d && d <= maxDistance && (hitInfo.collider is null || d < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = d };
            return hitInfo.collider is not null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector2 position)
        {
            float perPixel = MathF.Tan(fieldOfView * MathF.PI / 360f) / (Screen.height * 0.5f);
            Vector3 local = new Vector3((position.x - Screen.width * 0.5f) * perPixel, (position.y - Screen.height * 0.5f) * perPixel, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }
}
