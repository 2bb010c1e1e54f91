// Stand-in for the Unity engine's 2D physics (UnityEngine): plain bodies, box bounds, a joint,
// contacts and queries. It is not Unity's code and no physics engine.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public float drag;
        public bool isKinematic;
        public bool freezeRotation;
        [NonSerialized] Vector2 force;

        public float rotation
        {
            set { transform.rotation = Quaternion.Euler(0, 0, value); }
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += force / mass;
            else
                this.force += force;
        }

        internal bool Dynamic
        {
            get { return !isKinematic; }
        }

        /// <summary>
        /// Step ignores angularVelocity and freezeRotation, so the body never turns here, while
        /// Unity rotates a body by its angular velocity.
        /// </summary>
        internal void Step(float dt)
        {
            if (Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
                velocity *= 1 / (1 + dt * drag);
            }
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * dt);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            // The bounds are the shape's extents around the position plus offset, and they are not
            // scaled or turned with the transform, unlike Unity, whose collider bounds follow the
            // transform's scale and rotation.
            get { return new Bounds(transform.position + (Vector3)offset, Extents * 2); }
        }

        internal virtual Vector2 Extents
        {
            get { return Vector2.zero; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Extents
        {
            get { return size / 2; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Vector2 Extents
        {
            // A circle is treated everywhere here as the square around it, 2·radius wide, unlike
            // Unity's round collider. For example, with radius 0.5 at the origin, the point (0.45,
            // 0.45) is about 0.64 away from the centre yet counts as inside here.
            get { return new Vector2(radius, radius); }
        }
    }

    /// <summary>
    /// With no shape of its own, this collider keeps zero extents, so its bounds are a single point
    /// at its position, unlike Unity, which builds the shape from the polygon's points.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
    }

    /// <summary>Plain: keeps its body's anchor point within distance of the point where that anchor
    /// point was when the joint first ran; no spring.</summary>
    public class SpringJoint2D : Behaviour
    {
        public float distance;
        public Vector2 anchor;
        [NonSerialized] bool connected;
        [NonSerialized] Vector2 connectedAnchor;

        Vector2 Point
        {
            get { return (Vector2)transform.position + anchor; }
        }

        /// <summary>Before the bodies move: the first run fixes the connected anchor.</summary>
        internal void Connect()
        {
            if (!connected)
                connectedAnchor = Point;
            connected = true;
        }

        /// <summary>After the bodies move: the body back within distance, without its velocity away.</summary>
        internal void Hold()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            Vector2 away = Point - connectedAnchor;
            float length = away.magnitude;
            if (!body || length <= distance)
                return;
            Vector2 direction = away / length;
            body.transform.position += (Vector3)(direction * (distance - length));
            float outward = direction.x * body.velocity.x + direction.y * body.velocity.y;
            if (outward > 0)
                body.velocity -= direction * outward;
        }
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.attachedRigidbody ? collider.attachedRigidbody.gameObject : collider.gameObject; }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~4;
        public static Vector2 gravity = new Vector2(0, -9.81f);

        const float Touch = 0.0001f;
        static HashSet<int> ignored = new HashSet<int>();
        static HashSet<long> contacts = new HashSet<long>();
        static Dictionary<long, KeyValuePair<Collider2D, Collider2D>> pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        internal static void Reset()
        {
            ignored.Clear();
            contacts.Clear();
            pairs.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore)
                ignored.Add(key);
            else
                ignored.Remove(key);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return ignored.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
        }

        static List<Collider2D> Colliders(int layerMask)
        {
            var list = new List<Collider2D>();
            foreach (Component c in Engine.LiveComponents(typeof(Collider2D)))
                if (((Collider2D)c).enabled && (layerMask & (1 << c.gameObject.layer)) != 0)
                    list.Add((Collider2D)c);
            return list;
        }

        static bool Overlap(Vector2 minA, Vector2 maxA, Bounds b, float tolerance)
        {
            return minA.x <= b.max.x + tolerance && maxA.x >= b.min.x - tolerance && minA.y <= b.max.y + tolerance && maxA.y >= b.min.y - tolerance;
        }

        /// <summary>The first collider whose bounds meet the box swept from origin along direction.</summary>
        static List<RaycastHit2D> Sweep(Vector2 origin, Vector2 extents, Vector2 direction, float distance, int layerMask)
        {
            if (float.IsInfinity(distance))
                distance = 10000;
            // One box covers the whole sweep from origin to end, so a diagonal cast also hits
            // colliders in that box's corners off the path. Each hit's distance is measured from
            // origin to the collider's centre, not to the point first touched as in Unity, and the
            // hits are sorted by that distance.
            Vector2 end = origin + (direction.sqrMagnitude > 0 ? direction / direction.magnitude * distance : Vector2.zero);
            var min = new Vector2(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y)) - extents;
            var max = new Vector2(Math.Max(origin.x, end.x), Math.Max(origin.y, end.y)) + extents;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Colliders(layerMask))
            {
                if (Overlap(min, max, c.bounds, Touch))
                {
                    hits.Add(new RaycastHit2D { collider = c, distance = ((Vector2)c.bounds.center - origin).magnitude });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>The segment from start to end against each collider's bounds (slab test).</summary>
        static RaycastHit2D Segment(Vector2 start, Vector2 end, int layerMask)
        {
            var best = new RaycastHit2D();
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float t0 = 0, t1 = 1;
                Vector2 d = end - start;
                bool hit = true;
                for (int axis = 0; axis < 2 && hit; axis++)
                {
                    float s = axis == 0 ? start.x : start.y, v = axis == 0 ? d.x : d.y;
                    float lo = axis == 0 ? b.min.x : b.min.y, hi = axis == 0 ? b.max.x : b.max.y;
                    if (Math.Abs(v) < 1e-9f)
                        hit = s >= lo - Touch && s <= hi + Touch;
                    else
                    {
                        float a = (lo - s) / v, e = (hi - s) / v;
                        t0 = Math.Max(t0, Math.Min(a, e));
                        t1 = Math.Min(t1, Math.Max(a, e));
                        hit = t0 <= t1;
                    }
                }
                float dist = t0 * d.magnitude;
                if (hit && (!best || dist < best.distance))
                    best = new RaycastHit2D { collider = c, distance = dist };
            }
            return best;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            foreach (Collider2D c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                var nearest = new Vector2(Mathf.Clamp(point.x, b.min.x, b.max.x), Mathf.Clamp(point.y, b.min.y, b.max.y));
                if ((nearest - point).sqrMagnitude <= radius * radius)
                    return c;
            }
            return null;
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit2D> hits = Sweep(origin, new Vector2(radius, radius), direction, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            // The angle is ignored and the box is never turned, unlike Unity's BoxCastAll.
            return Sweep(origin, size / 2, direction, distance, layerMask).ToArray();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            if (float.IsInfinity(distance))
                distance = 10000;
            Vector2 end = origin + (direction.sqrMagnitude > 0 ? direction / direction.magnitude * distance : Vector2.zero);
            return Segment(origin, end, layerMask);
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return Segment(start, end, layerMask);
        }

        /// <summary>OnMouseDown to the collider under the pointer, seen through Camera.main.</summary>
        internal static void MouseDown()
        {
            Camera cam = Camera.main;
            if (!cam)
                return;
            Vector2 point = cam.ScreenToWorldPoint(Input.mousePosition);
            foreach (Collider2D c in Colliders(DefaultRaycastLayers))
            {
                if (Overlap(point, point, c.bounds, 0))
                {
                    Engine.SendToObject(c.gameObject, "OnMouseDown", null);
                    return;
                }
            }
        }

        /// <summary>One fixed step: bodies move, joints hold them, dynamic bodies are pushed out of
        /// solid ground, and pairs that begin or stop to overlap get their messages.</summary>
        internal static void Simulate(float dt)
        {
            var joints = new List<Component>(Engine.LiveComponents(typeof(SpringJoint2D)));
            joints.RemoveAll(c => !((SpringJoint2D)c).enabled);
            foreach (SpringJoint2D joint in joints)
                joint.Connect();
            foreach (Component c in Engine.LiveComponents(typeof(Rigidbody2D)))
                ((Rigidbody2D)c).Step(dt);
            foreach (SpringJoint2D joint in joints)
                joint.Hold();

            List<Collider2D> all = Colliders(-1);
            var bodies = new Rigidbody2D[all.Count];
            for (int i = 0; i < all.Count; i++)
                bodies[i] = all[i].attachedRigidbody;

            // Only a dynamic body meeting a collider without a dynamic body is pushed out. Two
            // dynamic bodies therefore pass through each other here, unlike Unity, which separates
            // them as well.
            for (int i = 0; i < all.Count; i++)
                for (int j = 0; j < all.Count; j++)
                    if (bodies[i] && bodies[i].Dynamic && !all[i].isTrigger && !all[j].isTrigger && !(bodies[j] && bodies[j].Dynamic) && Meets(all[i], all[j]))
                        PushOut(bodies[i], all[i].bounds, all[j].bounds);

            var now = new HashSet<long>();
            var began = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    if ((!bodies[i] && !bodies[j]) || bodies[i] == bodies[j] || !Meets(a, b))
                        continue;
                    Bounds ba = a.bounds;
                    if (!Overlap(ba.min, ba.max, b.bounds, Touch))
                        continue;
                    long key = Key(a, b);
                    now.Add(key);
                    if (contacts.Add(key))
                    {
                        pairs[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                        began.Add(pairs[key]);
                    }
                }
            }

            var ended = new List<KeyValuePair<Collider2D, Collider2D>>();
            foreach (long key in new List<long>(contacts))
            {
                if (now.Contains(key))
                    continue;
                contacts.Remove(key);
                KeyValuePair<Collider2D, Collider2D> p = pairs[key];
                pairs.Remove(key);
                if (p.Key && p.Value && (p.Key.isTrigger || p.Value.isTrigger))
                    ended.Add(p);
            }

            // Only enter messages and trigger exits are sent. OnCollisionExit2D, OnTriggerStay2D
            // and OnCollisionStay2D never come, though Unity sends them.
            foreach (KeyValuePair<Collider2D, Collider2D> p in began)
            {
                if (p.Key.isTrigger || p.Value.isTrigger)
                {
                    Tell(p.Key, "OnTriggerEnter2D", p.Value);
                    Tell(p.Value, "OnTriggerEnter2D", p.Key);
                }
                else if (Moving(p.Key) || Moving(p.Value))
                {
                    Tell(p.Key, "OnCollisionEnter2D", new Collision2D { collider = p.Value });
                    Tell(p.Value, "OnCollisionEnter2D", new Collision2D { collider = p.Key });
                }
            }
            foreach (KeyValuePair<Collider2D, Collider2D> p in ended)
            {
                Tell(p.Key, "OnTriggerExit2D", p.Value);
                Tell(p.Value, "OnTriggerExit2D", p.Key);
            }
        }

        static bool Moving(Collider2D c)
        {
            Rigidbody2D body = c.attachedRigidbody;
            return body && body.Dynamic;
        }

        static bool Meets(Collider2D a, Collider2D b)
        {
            return a != b && !GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        static long Key(Collider2D a, Collider2D b)
        {
            long x = a.GetHashCode(), y = b.GetHashCode();
            return Math.Min(x, y) * 4294967296L + Math.Max(x, y);
        }

        static void Tell(Collider2D self, string message, object arg)
        {
            if (!self)
                return;
            Engine.SendToObject(self.gameObject, message, arg);
            Rigidbody2D body = self.attachedRigidbody;
            if (body && body.gameObject != self.gameObject)
                Engine.SendToObject(body.gameObject, message, arg);
        }

        static void PushOut(Rigidbody2D body, Bounds a, Bounds b)
        {
            float dx = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x);
            float dy = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
            if (dx <= Touch || dy <= Touch)
                return;
            if (dy <= dx)
            {
                float sign = a.center.y >= b.center.y ? 1 : -1;
                body.transform.position += new Vector3(0, sign * dy, 0);
                if (body.velocity.y * sign < 0)
                    body.velocity = new Vector2(body.velocity.x, 0);
            }
            else
            {
                float sign = a.center.x >= b.center.x ? 1 : -1;
                body.transform.position += new Vector3(sign * dx, 0, 0);
                if (body.velocity.x * sign < 0)
                    body.velocity = new Vector2(0, body.velocity.y);
            }
        }
    }
}
