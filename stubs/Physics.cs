// Stands in for Unity's physics, plainly: colliders are boxes along the world axes, rays and swept
// spheres are tested against them, and a collider that starts to overlap a trigger sends OnTriggerEnter.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual void GetBounds(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            // The box ignores localScale, while Unity scales a box collider by its object's scale.
            min = transform.position + center - size / 2f;
            max = min + size;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    /// <summary>
    /// Moves its object when told to; velocity and constraints are kept, not simulated.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public RigidbodyConstraints constraints;

        public void MovePosition(Vector3 position)
        {
            // The object moves at once. Unity applies MovePosition during the next physics step.
            transform.position = position;
        }
    }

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
        public float distance;
        public Collider collider;

        public Transform transform { get { return collider.transform; } }
    }

    public static class LayerMask
    {
        internal static readonly string[] names = new string[32];

        static LayerMask()
        {
            new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.CopyTo(names, 0);
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;

            foreach (string name in layerNames)
            {
                int layer = Array.IndexOf(names, name);
                mask |= layer < 0 ? 0 : 1 << layer;
            }

            return mask;
        }
    }

    public static class Physics
    {
        private const int DefaultRaycastLayers = ~(1 << 2);

        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            RaycastHit[] hits = Cast(ray.origin, ray.direction, maxDistance, 0f, layerMask, false).OrderBy(h => h.distance).ToArray();
            hitInfo = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Cast(origin, direction, maxDistance, 0f, DefaultRaycastLayers, false).ToArray();
        }

        /// <summary>
        /// Colliders that the sphere already overlaps at the start are hit at distance 0.
        /// </summary>
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance)
        {
            return Cast(origin, direction, maxDistance, radius, DefaultRaycastLayers, true).ToArray();
        }

        private static IEnumerable<Collider> Colliders()
        {
            return Host.Live().OfType<Collider>().Where(c => c.enabled);
        }

        /// <summary>
        /// Tests the ray against each box grown by the radius, axis by axis; a ray that starts inside a
        /// box misses it unless the cast keeps those.
        /// </summary>
        private static IEnumerable<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, float radius, int layerMask, bool keepInside)
        {
            direction = direction.normalized;

            foreach (Collider collider in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToList())
            {
                collider.GetBounds(out Vector3 min, out Vector3 max);
                float near = float.NegativeInfinity;
                float far = float.PositiveInfinity;

                for (int axis = 0; axis < 3; axis++)
                {
                    // Growing the box by the radius squares off its corners, so near an edge a
                    // sphere registers a hit that Unity's rounded sweep would miss.
                    float low = min[axis] - radius;
                    float high = max[axis] + radius;

                    if (MathF.Abs(direction[axis]) < 1e-8f)
                    {
                        if (origin[axis] < low || origin[axis] > high)
                        {
                            far = float.NegativeInfinity;
                        }
                        continue;
                    }

                    float t1 = (low - origin[axis]) / direction[axis];
                    float t2 = (high - origin[axis]) / direction[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }

                if (far < near || far < 0f || near > maxDistance || (near < 0f && !keepInside))
                {
                    continue;
                }

                near = Math.Max(near, 0f);
                yield return new RaycastHit { point = origin + direction * near, distance = near, collider = collider };
            }
        }

        /// <summary>
        /// Each fixed step: a pair that starts to overlap, one a trigger and one with a Rigidbody, sends
        /// OnTriggerEnter to both objects.
        /// </summary>
        internal static void CheckTriggers()
        {
            var boxes = Colliders().Select(c =>
            {
                c.GetBounds(out Vector3 min, out Vector3 max);
                return (collider: c, min, max, body: c.GetComponent<Rigidbody>() != null);
            }).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();

            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];

                    if (!(a.collider.isTrigger || b.collider.isTrigger) || !(a.body || b.body) || !Overlap(a.min, a.max, b.min, b.max))
                    {
                        continue;
                    }

                    now.Add((a.collider, b.collider));

                    if (!touching.Contains((a.collider, b.collider)))
                    {
                        Host.Message(a.collider.gameObject, "OnTriggerEnter", b.collider);
                        Host.Message(b.collider.gameObject, "OnTriggerEnter", a.collider);
                    }
                }
            }

            // Pairs that stop overlapping are dropped with no message, and pairs that stay send
            // nothing, unlike Unity's OnTriggerExit and OnTriggerStay.
            touching = now;
        }

        private static bool Overlap(Vector3 minA, Vector3 maxA, Vector3 minB, Vector3 maxB)
        {
            for (int axis = 0; axis < 3; axis++)
            {
                if (maxA[axis] < minB[axis] || maxB[axis] < minA[axis])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
