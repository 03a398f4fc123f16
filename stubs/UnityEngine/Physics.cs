// Stand-in for Unity's physics: axis-aligned boxes, raycasts and overlap tests; the frame loop sends
// OnTriggerEnter when two colliders begin to overlap and one of them is a trigger.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get {
                Vector3 scale = transform.lossyScale;
                Vector3 e = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) / 2;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                    Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
                return new Bounds(transform.TransformPoint(center), ext * 2);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        /// <summary>
        /// The force goes straight into velocity, ignoring mass and time step, unlike Unity's
        /// default force mode, which scales it by mass and the physics step.
        /// </summary>
        public void AddForce(Vector3 force) { velocity += force; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static List<Collider> Colliders(int layerMask)
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in EngineLoop.SceneObjects())
                if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.enabled)
                            list.Add(c);
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders(layerMask)) {
                Bounds b = c.bounds;
                if (b.Contains(origin))
                    continue;
                float tMin = 0, tMax = best;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++) {
                    if (Mathf.Abs(d[i]) < 1e-6f) {
                        hit = origin[i] >= b.min[i] && origin[i] <= b.max[i];
                        continue;
                    }
                    float t1 = (b.min[i] - origin[i]) / d[i], t2 = (b.max[i] - origin[i]) / d[i];
                    tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
                    tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
                    hit = tMin <= tMax;
                }
                if (hit && tMin <= best) {
                    best = tMin;
                    hitInfo = new RaycastHit { collider = c, distance = tMin, point = origin + d * tMin };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = DefaultRaycastLayers)
        {
            Bounds box = new Bounds(center, halfExtents * 2);
            // The orientation is ignored and only axis-aligned bounds are compared, where Unity
            // rotates the box and tests each collider's actual shape.
            return Colliders(layerMask).FindAll(c => c.bounds.Intersects(box)).ToArray();
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }
}
