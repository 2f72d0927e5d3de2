// Stand-in for Unity's 2D physics (not Unity), plain: circle colliders, bodies that move by their
// velocity with no gravity, trigger and collision messages for overlapping colliders, Raycast and
// CircleCastAll. As in Unity, the queries pass over the "Ignore Raycast" layer (2).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        Vector2 force;

        public void AddForce(Vector2 f) => force += f;
        /// <summary>
        /// The position is ignored, so a force applied off center adds no turning here; Unity also
        /// applies the torque that such a force gives.
        /// </summary>
        public void AddForceAtPosition(Vector2 f, Vector2 position) => AddForce(f);

        /// <summary>Gives the pending force over the step and moves; a zero step only drops the force.</summary>
        internal void Step(float step)
        {
            velocity += force / mass * step;
            force = Vector2.zero;
            transform.position += (Vector3)(velocity * step);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual float Radius => 0;
        internal Vector2 Center => transform.position;

        public ColliderDistance2D Distance(Collider2D other) => new ColliderDistance2D
        {
            distance = (Center - other.Center).magnitude - Radius - other.Radius
        };

        internal bool Contains(Vector2 point) => (point - Center).magnitude <= Radius;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Abs(Mathf.Abs(s.x) > Mathf.Abs(s.y) ? s.x : s.y); }
        }
    }

    public struct ColliderDistance2D
    {
        public float distance;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public struct Ray2D
    {
        public Vector2 origin, direction;
        public Ray2D(Vector2 origin, Vector2 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector2 GetPoint(float distance) => origin + direction * distance;
    }

    public static class Physics2D
    {
        const int IgnoreRaycastLayer = 2;
        internal static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Engine.objects
            .Where(g => g.activeInHierarchy)
            .SelectMany(g => g.components.OfType<Collider2D>())
            .Where(c => c.enabled).ToList();

        /// <summary>
        /// Colliders that hold the origin are skipped, which Unity does only with
        /// queriesStartInColliders turned off, and that is not its default.
        /// </summary>
        static IEnumerable<Collider2D> Queried(Vector2 origin) =>
            Colliders().Where(c => c.gameObject.layer != IgnoreRaycastLayer && !c.Contains(origin));

        /// <summary>The nearest collider along the ray within the distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            foreach (Collider2D c in Queried(origin))
            {
                Vector2 oc = c.Center - origin;
                float along = Vector2.Dot(oc, d), off2 = oc.magnitude * oc.magnitude - along * along, r = c.Radius;
                if (off2 > r * r) continue;
                float t = along - System.MathF.Sqrt(r * r - off2);
                if (t < 0 || t > distance || (best.collider != null && t >= best.distance)) continue;
                best = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
            }
            return best;
        }

        /// <summary>Every collider that a circle of the radius touches on its way from origin along
        /// direction for distance, nearest first.</summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Queried(origin))
            {
                // The hit's point and distance belong to the spot on the path nearest the
                // collider's center, not, as in Unity, to the first touch.
                float along = Mathf.Clamp(Vector2.Dot(c.Center - origin, d), 0, distance);
                Vector2 closest = origin + d * along;
                if ((c.Center - closest).magnitude <= c.Radius + radius)
                    hits.Add(new RaycastHit2D { collider = c, point = closest, distance = along });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>One physics step: bodies move, then overlapping pairs get their messages.</summary>
        internal static void Step(float step)
        {
            foreach (GameObject g in Engine.objects.ToList())
                if (g.activeInHierarchy) g.GetComponent<Rigidbody2D>()?.Step(step);

            List<Collider2D> all = Colliders();
            Vector2[] center = all.Select(c => c.Center).ToArray();
            float[] radius = all.Select(c => c.Radius).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    float dx = center[i].x - center[j].x, dy = center[i].y - center[j].y, r = radius[i] + radius[j];
                    // Pairs count whether or not either object has a Rigidbody2D, and overlapping
                    // solid colliders are never pushed apart, unlike Unity; OnCollisionStay2D and
                    // OnCollisionExit2D are not sent either.
                    if (dx * dx + dy * dy < r * r && all[i].gameObject != all[j].gameObject) now.Add((all[i], all[j]));
                }

            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove((a, b));
                if (a.isTrigger || b.isTrigger) Both(a, b, "OnTriggerExit2D");
            }
            foreach (var (a, b) in now)
            {
                if (!a.isActiveAndEnabled || !b.isActiveAndEnabled) continue;
                bool trigger = a.isTrigger || b.isTrigger;
                if (contacts.Add((a, b)))
                {
                    if (trigger) Both(a, b, "OnTriggerEnter2D");
                    else
                    {
                        Send(a, "OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
                        Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = a.gameObject });
                    }
                }
                else if (trigger) Both(a, b, "OnTriggerStay2D");
            }
        }

        static void Both(Collider2D a, Collider2D b, string message)
        {
            Send(a, message, b);
            Send(b, message, a);
        }

        static void Send(Collider2D to, string message, object arg)
        {
            if (to.gameObject.activeInHierarchy && to.gameObject.inScene) Engine.SendToObject(to.gameObject, message, arg);
        }
    }
}
