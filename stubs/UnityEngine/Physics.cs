// Stand-in for UnityEngine's physics (Unity can't run here): box colliders, the character controller, rigidbody
// flags, layer masks, raycasts against collider bounds, and the trigger messages the physics engine would send.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public struct LayerMask
    {
        /// <summary>Unity's built-in layers and the project's own (9: the ground/road, 14: the air walls).</summary>
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "Ground", "Item", "", "", "", "AirWall"
        };

        private int m_Mask;

        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);
        }
    }

    /// <summary>The base of colliders; its world bounds decide raycasts and trigger overlaps.</summary>
    public abstract class Collider : Component
    {
        [SerializeField]
        internal bool m_Enabled = true;
        [SerializeField]
        internal bool m_IsTrigger;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public abstract Bounds bounds { get; }

        public Rigidbody attachedRigidbody { get { return m_GameObject.GetComponentInParent<Rigidbody>(); } }

        /// <summary>Enabled and on a live object.</summary>
        internal bool IsLive { get { return m_Enabled && !m_Destroyed && m_GameObject.IsLive; } }

        /// <summary>The world-space box around a local box, through the transform's position, rotation and scale.</summary>
        internal Bounds WorldBox(Vector3 localCenter, Vector3 localSize)
        {
            Transform t = transform;
            Vector3 h = localSize * 0.5f;
            Bounds b = new Bounds(t.TransformPoint(localCenter), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z);
                b.Encapsulate(t.TransformPoint(localCenter + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        internal Vector3 m_Center = Vector3.zero;
        [SerializeField]
        internal Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }
        public override Bounds bounds { get { return WorldBox(m_Center, m_Size); } }
    }

    /// <summary>
    /// A capsule that moves by Move: it lands on the tops of solid (non-trigger) boxes it comes down on and steps up
    /// ledges no higher than stepOffset; higher ones are reported (CollisionFlags.Sides) but do not stop it.
    /// </summary>
    public class CharacterController : Collider
    {
        [SerializeField]
        internal Vector3 m_Center = Vector3.zero;
        [SerializeField]
        internal float m_Radius = 0.5f;
        [SerializeField]
        internal float m_Height = 2f;
        [SerializeField]
        internal float m_StepOffset = 0.3f;
        private bool grounded;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }
        public float height { get { return m_Height; } set { m_Height = value; } }
        public float stepOffset { get { return m_StepOffset; } set { m_StepOffset = value; } }
        public bool isGrounded { get { return grounded; } }

        public override Bounds bounds
        {
            get { return WorldBox(m_Center, new Vector3(m_Radius * 2f, Mathf.Max(m_Height, m_Radius * 2f), m_Radius * 2f)); }
        }

        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            Transform t = transform;
            Bounds start = bounds;
            Vector3 target = t.position + motion;
            t.position = target;
            foreach (Collider solid in Physics.LiveColliders())
            {
                if (solid == this || solid.m_IsTrigger || solid is CharacterController) continue;
                Bounds me = bounds;
                Bounds box = solid.bounds;
                if (!me.Intersects(box)) continue;
                float top = box.max.y;
                if (start.min.y >= top - m_StepOffset - 1e-4f)
                {
                    // Coming down on it or stepping up onto it: stand on its top.
                    t.position += new Vector3(0f, top - me.min.y, 0f);
                    flags |= CollisionFlags.Below;
                }
                else if (start.max.y <= box.min.y + 1e-4f)
                {
                    t.position += new Vector3(0f, box.min.y - me.max.y, 0f);
                    flags |= CollisionFlags.Above;
                }
                else
                {
                    // A side hit: reported, but the capsule goes on, so the trigger pass sees the overlap.
                    flags |= CollisionFlags.Sides;
                }
            }
            grounded = (flags & CollisionFlags.Below) != 0;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        internal bool m_IsKinematic;
        [SerializeField]
        internal bool m_UseGravity = true;

        public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }
        public bool useGravity { get { return m_UseGravity; } set { m_UseGravity = value; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Overlapping pairs of the last trigger pass, for Enter/Stay/Exit.</summary>
        private static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is Collider col && col.m_Enabled) list.Add(col);
                }
            }
            return list;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        /// <summary>The nearest collider (on a layer of the mask) the ray enters within maxDistance; one it starts inside doesn't count.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            float best = float.PositiveInfinity;
            foreach (Collider c in LiveColliders())
            {
                if ((layerMask & (1 << c.m_GameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (b.Contains(ray.origin)) continue;
                if (b.IntersectRay(ray, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo.collider = c;
                    hitInfo.point = ray.GetPoint(d);
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>The boxes overlap (touching faces, as a controller standing on the ground, don't count).</summary>
        private static bool Overlap(Bounds a, Bounds b)
        {
            Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
            return a0.x < b1.x && a1.x > b0.x && a0.y < b1.y && a1.y > b0.y && a0.z < b1.z && a1.z > b0.z;
        }

        /// <summary>
        /// One physics pass: OnTriggerEnter for new overlaps, OnTriggerStay for lasting ones, OnTriggerExit for ended
        /// ones, for pairs where one side moves (a Rigidbody or a CharacterController) and one side is a trigger or
        /// a CharacterController. Colliders on one object or one rigidbody don't meet.
        /// </summary>
        internal static void RunTriggers()
        {
            List<Collider> colliders = LiveColliders();
            int n = colliders.Count;
            Bounds[] bounds = new Bounds[n];
            Rigidbody[] bodies = new Rigidbody[n];
            bool[] moving = new bool[n];
            bool[] trigger = new bool[n];
            for (int i = 0; i < n; i++)
            {
                Collider c = colliders[i];
                bounds[i] = c.bounds;
                bodies[i] = c.attachedRigidbody;
                moving[i] = bodies[i] != null || c is CharacterController;
                trigger[i] = c.m_IsTrigger || c is CharacterController;
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, string)> messages = new List<(Collider, Collider, string)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    if (!(moving[i] || moving[j]) || !(trigger[i] || trigger[j])) continue;
                    Collider a = colliders[i], b = colliders[j];
                    if (a.m_GameObject == b.m_GameObject || bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!Overlap(bounds[i], bounds[j])) continue;
                    (Collider, Collider) pair = (a, b);
                    if (!touching.Contains(pair) && touching.Contains((b, a))) pair = (b, a);
                    now.Add(pair);
                    messages.Add((pair.Item1, pair.Item2, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter"));
                }
            }
            foreach ((Collider, Collider) pair in touching)
            {
                // A collider that was disabled, deactivated or destroyed leaves without OnTriggerExit, as in Unity.
                if (!now.Contains(pair) && pair.Item1.IsLive && pair.Item2.IsLive) messages.Add((pair.Item1, pair.Item2, "OnTriggerExit"));
            }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((Collider a, Collider b, string message) in messages)
            {
                SendTrigger(a, b, message);
                SendTrigger(b, a, message);
            }
        }

        /// <summary>To the scripts of the collider's object and, for a compound collider, of its rigidbody's object.</summary>
        private static void SendTrigger(Collider self, Collider other, string message)
        {
            if (self.m_Destroyed || other.m_Destroyed || !self.m_GameObject.IsLive) return;
            GameObject go = self.m_GameObject;
            Rigidbody body = self.attachedRigidbody;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.m_Destroyed) Messages.Send(mb, message, other);
            }
            if (body != null && body.m_GameObject != go && body.m_GameObject.IsLive)
            {
                foreach (Component c in body.m_GameObject.m_Components.ToArray())
                {
                    if (c is MonoBehaviour mb && !mb.m_Destroyed) Messages.Send(mb, message, other);
                }
            }
        }
    }
}
