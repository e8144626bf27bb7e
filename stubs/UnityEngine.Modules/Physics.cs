// Stand-in for the Unity engine's physics module (UnityEngine.PhysicsModule): rigidbodies that move by their
// velocity each physics step, colliders with world bounds, trigger and collision messages on overlap, and raycasts.
// There is no collision response: bodies pass through each other; overlaps only raise the messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyInterpolation m_Interpolate;
        [SerializeField] private CollisionDetectionMode m_CollisionDetection;
        [SerializeField] private RigidbodyConstraints m_Constraints;

        private Vector3 _velocity;
        private Vector3 _angularVelocity;
        private Vector3 _pendingVelocityChange;

        public Rigidbody()
        {
            PhysicsWorld.Register(this);
        }

        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-7f); }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get => m_AngularDrag; set => m_AngularDrag = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        /// <summary>
        /// Interpolation and the collision detection mode are only stored. Step moves the transform
        /// in whole steps, and overlaps are checked only at the stepped positions. Unity smooths
        /// the drawn pose between steps for an interpolated body and sweeps a body that uses
        /// continuous detection.
        /// </summary>
        public RigidbodyInterpolation interpolation { get => m_Interpolate; set => m_Interpolate = value; }
        public CollisionDetectionMode collisionDetectionMode { get => m_CollisionDetection; set => m_CollisionDetection = value; }
        public RigidbodyConstraints constraints { get => m_Constraints; set => m_Constraints = value; }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set
            {
                m_IsKinematic = value;
                if (value) _pendingVelocityChange = _velocity = _angularVelocity = Vector3.zero;
            }
        }

        // A kinematic body has no velocity of its own: it keeps none and takes none, as in Unity.
        public Vector3 velocity { get => _velocity; set { if (!m_IsKinematic) _velocity = value; } }
        public Vector3 angularVelocity { get => _angularVelocity; set { if (!m_IsKinematic) _angularVelocity = value; } }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        // Forces and impulses are gathered and applied to the velocity in the next physics step, as Unity does.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (m_IsKinematic) return;
            _pendingVelocityChange += VelocityChangeFor(force, mode);
        }

        private Vector3 VelocityChangeFor(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / m_Mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / m_Mass;
                default: return v;
            }
        }

        internal void Step(float dt)
        {
            if (m_IsKinematic) return;
            Transform t = transform;
            _velocity += _pendingVelocityChange;
            _pendingVelocityChange = Vector3.zero;
            if (m_UseGravity) _velocity += Physics.gravity * dt;
            _velocity *= Mathf.Clamp01(1f - m_Drag * dt);
            _angularVelocity *= Mathf.Clamp01(1f - m_AngularDrag * dt);
            _velocity = Constrain(_velocity, RigidbodyConstraints.FreezePositionX, RigidbodyConstraints.FreezePositionY, RigidbodyConstraints.FreezePositionZ);
            _angularVelocity = Constrain(_angularVelocity, RigidbodyConstraints.FreezeRotationX, RigidbodyConstraints.FreezeRotationY, RigidbodyConstraints.FreezeRotationZ);

            if (_velocity != Vector3.zero) t.position += _velocity * dt;
            float angle = _angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0f) t.rotation = Quaternion.AngleAxis(angle, _angularVelocity.normalized) * t.rotation;
        }

        private Vector3 Constrain(Vector3 v, RigidbodyConstraints x, RigidbodyConstraints y, RigidbodyConstraints z)
        {
            if ((m_Constraints & x) != 0) v.x = 0f;
            if ((m_Constraints & y) != 0) v.y = 0f;
            if ((m_Constraints & z) != 0) v.z = 0f;
            return v;
        }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public Collider()
        {
            PhysicsWorld.Register(this);
        }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public Rigidbody attachedRigidbody => gameObject == null ? null : GetComponentInParent<Rigidbody>(true);

        // The world-space axis-aligned box around the collider.
        public Bounds bounds => gameObject == null ? new Bounds() : ComputeBounds();

        internal virtual Bounds ComputeBounds() => new Bounds(transform.position, Vector3.zero);

        internal bool IsLive => !IsDestroyedInternal && gameObject != null && m_Enabled && gameObject.activeInHierarchy;

        /// <summary>
        /// This test runs against the collider's world axis-aligned box, so a rotated box, and a
        /// capsule at any rotation, is hit where that box is rather than on its own surface. Unity
        /// tests the actual shape. Only the sphere overrides it with an exact test.
        /// </summary>
        internal virtual bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            if (!PhysicsWorld.RayBox(ray, bounds, out float distance, out Vector3 normal) || distance > maxDistance) return false;
            hit = new RaycastHit(this, ray.GetPoint(distance), normal, distance);
            return true;
        }

        // The world box around a local box given by its center and size.
        internal Bounds LocalBoxToWorld(Vector3 center, Vector3 size)
        {
            Vector3 e = size * 0.5f;
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(transform.TransformPoint(center + corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public Vector3 size { get => m_Size; set => m_Size = value; }

        internal override Bounds ComputeBounds() => LocalBoxToWorld(m_Center, m_Size);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override Bounds ComputeBounds() => new Bounds(transform.TransformPoint(m_Center), Vector3.one * (2f * WorldRadius));

        internal override bool Raycast(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            Vector3 c = transform.TransformPoint(m_Center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float k = oc.sqrMagnitude - r * r;
            if (k <= 0f) return false; // the origin is inside: Unity reports no hit
            float disc = b * b - k;
            if (disc < 0f) return false;
            float distance = -b - Mathf.Sqrt(disc);
            if (distance < 0f || distance > maxDistance) return false;
            Vector3 point = ray.GetPoint(distance);
            hit = new RaycastHit(this, point, (point - c).normalized, distance);
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        public Vector3 center { get => m_Center; set => m_Center = value; }
        public float radius { get => m_Radius; set => m_Radius = value; }
        public float height { get => m_Height; set => m_Height = value; }
        // The capsule's axis: 0 is X, 1 is Y, 2 is Z.
        public int direction { get => m_Direction; set => m_Direction = value; }

        internal override Bounds ComputeBounds()
        {
            Vector3 size = Vector3.one * (2f * m_Radius);
            size[Mathf.Clamp(m_Direction, 0, 2)] = Mathf.Max(m_Height, 2f * m_Radius);
            return LocalBoxToWorld(m_Center, size);
        }
    }

    public struct RaycastHit
    {
        private Collider _collider;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            _collider = collider;
            this.point = point;
            this.normal = normal;
            this.distance = distance;
        }

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => _collider;
    }

    // What OnCollisionEnter/Stay/Exit receive: the other collider and its body.
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            PhysicsWorld.Raycast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction, out _);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            PhysicsWorld.Raycast(new Ray(origin, direction), maxDistance, layerMask, queryTriggerInteraction, out hitInfo);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            PhysicsWorld.Raycast(ray, maxDistance, layerMask, queryTriggerInteraction, out hitInfo);
    }

    [Serializable]
    public struct SoftJointLimit
    {
        public float limit { get; set; }
    }

    [Serializable]
    public struct SoftJointLimitSpring
    {
        public float spring { get; set; }
        public float damper { get; set; }
    }

    // Joints keep their settings (and Instantiate copies them); they do not constrain the bodies.
    public class Joint : Component
    {
        [field: SerializeField] public Rigidbody connectedBody { get; set; }
        [field: SerializeField] public Vector3 anchor { get; set; }
        [field: SerializeField] public Vector3 axis { get; set; } = Vector3.right;
        [field: SerializeField] public bool autoConfigureConnectedAnchor { get; set; } = true;
        [field: SerializeField] public Vector3 connectedAnchor { get; set; }
        [field: SerializeField] public float breakForce { get; set; } = Mathf.Infinity;
        [field: SerializeField] public float breakTorque { get; set; } = Mathf.Infinity;
        [field: SerializeField] public bool enableCollision { get; set; }
        [field: SerializeField] public bool enablePreprocessing { get; set; } = true;
        [field: SerializeField] public float massScale { get; set; } = 1f;
        [field: SerializeField] public float connectedMassScale { get; set; } = 1f;
    }

    public class CharacterJoint : Joint
    {
        [field: SerializeField] public Vector3 swingAxis { get; set; } = Vector3.up;
        [field: SerializeField] public SoftJointLimitSpring twistLimitSpring { get; set; }
        [field: SerializeField] public SoftJointLimit lowTwistLimit { get; set; }
        [field: SerializeField] public SoftJointLimit highTwistLimit { get; set; }
        [field: SerializeField] public SoftJointLimitSpring swingLimitSpring { get; set; }
        [field: SerializeField] public SoftJointLimit swing1Limit { get; set; }
        [field: SerializeField] public SoftJointLimit swing2Limit { get; set; }
        [field: SerializeField] public bool enableProjection { get; set; }
        [field: SerializeField] public float projectionDistance { get; set; } = 0.1f;
        [field: SerializeField] public float projectionAngle { get; set; } = 180f;
    }

    // Not a Unity type: the physics step run after every FixedUpdate, and the queries.
    internal static class PhysicsWorld
    {
        private static readonly List<Rigidbody> Bodies = new List<Rigidbody>();
        private static readonly List<Collider> Colliders = new List<Collider>();
        private static readonly HashSet<(Collider, Collider)> Touching = new HashSet<(Collider, Collider)>();

        static PhysicsWorld()
        {
            EngineLoop.AfterFixedUpdate += Step;
        }

        internal static void Register(Rigidbody body)
        {
            Bodies.Add(body);
            body.DestroyedInternal += () => Bodies.Remove(body);
        }

        internal static void Register(Collider collider)
        {
            Colliders.Add(collider);
            collider.DestroyedInternal += () => Colliders.Remove(collider);
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody body in Bodies.ToArray())
                if (!body.IsDestroyedInternal && body.gameObject != null && body.gameObject.activeInHierarchy) body.Step(dt);
            UpdateContacts();
        }

        // Overlapping pairs with a body where one is a trigger get OnTrigger*, other pairs with a moving body get OnCollision*.
        // A pair that stops existing because a collider was disabled, deactivated or destroyed gets no exit message.
        private static void UpdateContacts()
        {
            Collider[] live = Colliders.Where(c => c.IsLive).ToArray();
            var bounds = live.Select(c => c.bounds).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Length; i++)
                for (int j = i + 1; j < live.Length; j++)
                {
                    Collider a = live[i], b = live[j];
                    // Overlap is judged by the world axis-aligned boxes alone, so two spheres, or
                    // two rotated boxes, whose boxes meet get messages while their shapes are
                    // still apart; Unity reports contact only where the shapes themselves touch.
                    if (a.gameObject == b.gameObject || !bounds[i].Intersects(bounds[j])) continue;
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra != null && ra == rb || ra == null && rb == null) continue;
                    if (!a.isTrigger && !b.isTrigger && !IsMoving(ra) && !IsMoving(rb)) continue;
                    now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }

            foreach (var pair in now)
                Send(pair, Touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in Touching.ToArray())
                if (!now.Contains(pair) && pair.Item1.IsLive && pair.Item2.IsLive) Send(pair, "Exit");
            Touching.Clear();
            Touching.UnionWith(now);
        }

        private static bool IsMoving(Rigidbody body) => body != null && !body.isKinematic;

        private static void Send((Collider a, Collider b) pair, string phase)
        {
            bool trigger = pair.a.isTrigger || pair.b.isTrigger;
            SendTo(pair.a, pair.b, phase, trigger);
            if (pair.a.IsLive && pair.b.IsLive) SendTo(pair.b, pair.a, phase, trigger);
        }

        private static void SendTo(Collider self, Collider other, string phase, bool trigger)
        {
            Rigidbody body = self.attachedRigidbody;
            object argument = other;
            if (!trigger)
            {
                Vector3 v = (body != null ? body.velocity : Vector3.zero) - (other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero);
                argument = new Collision(other, v);
            }
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            self.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
            if (body != null && body.gameObject != self.gameObject && !body.IsDestroyedInternal)
                body.gameObject.SendMessage(message, argument, SendMessageOptions.DontRequireReceiver);
        }

        internal static bool Raycast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction query, out RaycastHit hit)
        {
            hit = default;
            bool hitTriggers = query == QueryTriggerInteraction.Collide || query == QueryTriggerInteraction.UseGlobal && Physics.queriesHitTriggers;
            bool found = false;
            foreach (Collider c in Colliders.ToArray())
            {
                if (!c.IsLive || (layerMask & (1 << c.gameObject.layer)) == 0 || c.isTrigger && !hitTriggers) continue;
                if (c.Raycast(ray, found ? hit.distance : maxDistance, out RaycastHit h) && (!found || h.distance < hit.distance))
                {
                    hit = h;
                    found = true;
                }
            }
            return found;
        }

        // Slab test against a box; a ray starting inside the box does not hit it.
        internal static bool RayBox(Ray ray, Bounds box, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            Vector3 min = box.min, max = box.max;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < min[i] || o > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                float enterSign = -1f;
                if (t1 > t2) { (t1, t2) = (t2, t1); enterSign = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = enterSign; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;
            distance = tMin;
            normal[axis] = sign;
            return true;
        }
    }
}
