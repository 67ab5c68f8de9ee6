// A stand-in for the Unity engine: rigidbodies, box and sphere colliders as axis-aligned boxes,
// trigger messages and line casts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledField = true;
        public Vector3 center;
        public bool isTrigger;

        public bool enabled
        {
            get => enabledField;
            set => enabledField = value;
        }

        internal virtual Vector3 HalfSize => Vector3.zero;
        /// <summary>
        /// Neither the transform's scale nor its rotation changes the box here, whereas Unity
        /// scales and turns colliders with their transform.
        /// </summary>
        internal Vector3 Min => transform.position + center - HalfSize;
        internal Vector3 Max => transform.position + center + HalfSize;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 HalfSize => size / 2;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Vector3 HalfSize => Vector3.one * radius;
    }

    public struct LayerMask
    {
        static string[] layerNames;

        /// <summary>
        /// Reads the layer names from ProjectSettings/TagManager.json beside the program.
        /// </summary>
        public static int GetMask(params string[] names)
        {
            if (layerNames == null)
            {
                var path = System.IO.Path.Combine(Application.dataPath, "ProjectSettings", "TagManager.json");
                var json = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(path));
                layerNames = json["layers"].AsArray().Select(n => (string)n).ToArray();
            }
            int mask = 0;
            foreach (var name in names)
            {
                int index = System.Array.IndexOf(layerNames, name);
                if (index >= 0)
                {
                    mask |= 1 << index;
                }
            }
            return mask;
        }
    }

    public static class Physics
    {
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool autoSimulation { get; set; } = true;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignore;
            ignored[layer2, layer1] = ignore;
        }

        static Collider[] ActiveColliders()
        {
            return Engine.objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<Collider>())
                .Where(c => c.enabled).ToArray();
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
            return aMin.x <= bMax.x && bMin.x <= aMax.x && aMin.y <= bMax.y && bMin.y <= aMax.y && aMin.z <= bMax.z && bMin.z <= aMax.z;
        }

        /// <summary>
        /// Moves each active rigidbody by its velocity, then sends OnTriggerEnter to both sides of
        /// each pair that began to overlap in this step.
        /// </summary>
        public static void Simulate(float step)
        {
            foreach (var gameObject in Engine.objects.Where(o => o.activeInHierarchy).ToArray())
            {
                foreach (var body in gameObject.components.OfType<Rigidbody>())
                {
                    // Only velocity moves a body in this stub, with no gravity, drag or collision
                    // response, unlike Unity's Rigidbody.
                    gameObject.transform.position += body.velocity * step;
                }
            }
            var colliders = ActiveColliders();
            var now = new HashSet<(Collider, Collider)>();
            var entered = new List<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    if (a.gameObject == b.gameObject || ignored[a.gameObject.layer, b.gameObject.layer] || !Overlap(a, b))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (!touching.Contains((a, b)))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            touching = now;
            // Pairs get the message whether or not either collider is a trigger or has a
            // rigidbody, and OnTriggerStay and OnTriggerExit are never sent; Unity needs a trigger
            // and a rigidbody in the pair.
            foreach (var (a, b) in entered)
            {
                SendTrigger(a, b);
                SendTrigger(b, a);
            }
        }

        static void SendTrigger(Collider self, Collider other)
        {
            foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                if (behaviour.awoken && !behaviour.destroyed)
                {
                    Engine.Send(behaviour, "OnTriggerEnter", other);
                }
            }
        }

        /// <summary>
        /// Whether the segment crosses an active collider on a layer in the mask; as in Unity, a
        /// collider that holds the start point is not met.
        /// </summary>
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            foreach (var collider in ActiveColliders())
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && !Inside(start, collider) && SegmentHitsBox(start, end, collider.Min, collider.Max))
                {
                    return true;
                }
            }
            return false;
        }

        static bool Inside(Vector3 point, Collider collider)
        {
            Vector3 min = collider.Min, max = collider.Max;
            return min.x < point.x && point.x < max.x && min.y < point.y && point.y < max.y && min.z < point.z && point.z < max.z;
        }

        static bool SegmentHitsBox(Vector3 start, Vector3 end, Vector3 min, Vector3 max)
        {
            float enter = 0, exit = 1;
            float[] s = { start.x, start.y, start.z };
            float[] d = { end.x - start.x, end.y - start.y, end.z - start.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Mathf.Abs(d[axis]) < 1e-6f)
                {
                    if (s[axis] < lo[axis] || s[axis] > hi[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - s[axis]) / d[axis];
                float t2 = (hi[axis] - s[axis]) / d[axis];
                enter = Mathf.Max(enter, Mathf.Min(t1, t2));
                exit = Mathf.Min(exit, Mathf.Max(t1, t2));
                if (enter > exit)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static class Physics2D
    {
        public static bool autoSimulation { get; set; } = true;
    }
}
