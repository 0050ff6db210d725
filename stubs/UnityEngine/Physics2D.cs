// Stand-in for Unity's 2D physics (Rigidbody2D, Collider2D, Physics2D...): no gravity, no forces, no rotation.
// On each fixed step, bodies with a CircleCollider2D move at their velocity and meet the box and circle colliders
// of objects without a Rigidbody2D (axis-aligned, world size from lossyScale); bodies do not meet each other.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        Vector2 m_Velocity;
        [System.NonSerialized] bool sleeping;
        [System.NonSerialized] List<Collider2D> triggers;
        [System.NonSerialized] List<Collider2D> contacts;

        public Vector2 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; if (value.sqrMagnitude > 0) sleeping = false; }
        }

        // As Box2D: a sleeping body has no velocity.
        public void Sleep() { sleeping = true; m_Velocity = Vector2.zero; }
        public void WakeUp() { sleeping = false; }

        internal void Simulate(float step, List<Collider2D> statics)
        {
            if (this == null) return;
            if (!gameObject.activeInHierarchy) { Forget(null); return; }
            var circle = GetComponent<CircleCollider2D>();
            if (isKinematic || circle == null || !circle.enabled) { Forget(circle); return; }
            if (sleeping) return;
            float r = circle.WorldRadius();
            float length = m_Velocity.magnitude * step;
            int n = r > 0 ? Mathf.Max(1, Mathf.CeilToInt(Mathf.Min(length / (r * 0.5f), 1000))) : 1;
            for (int i = 0; i < n; i++)
            {
                transform.position += (Vector3)(m_Velocity * (step / n));
                if (!Touch(circle, statics)) return;
            }
        }

        // Drops every contact; solid ones get OnCollisionExit2D when the body is still there to say it.
        void Forget(CircleCollider2D mine)
        {
            if (triggers != null) triggers.Clear();
            if (contacts == null || contacts.Count == 0) return;
            var old = new List<Collider2D>(contacts);
            contacts.Clear();
            if (mine == null) return;
            foreach (var other in old)
                if (other != null) Send("OnCollisionExit2D", mine, other, m_Velocity);
        }

        bool Moving(CircleCollider2D mine)
        {
            return this != null && gameObject.activeInHierarchy && !isKinematic && !sleeping
                && mine != null && mine.enabled;
        }

        static bool Live(Collider2D c)
        {
            return c != null && c.enabled && c.gameObject.activeInHierarchy;
        }

        // Tests the body against every static collider; false when a message stopped the body.
        bool Touch(CircleCollider2D mine, List<Collider2D> statics)
        {
            if (triggers == null) triggers = new List<Collider2D>();
            if (contacts == null) contacts = new List<Collider2D>();
            triggers.RemoveAll(c => !Live(c));
            foreach (var other in contacts.ToArray())
            {
                if (Live(other)) continue;
                contacts.Remove(other);
                if (other == null) continue;
                Send("OnCollisionExit2D", mine, other, m_Velocity);
                if (!Moving(mine)) return false;
            }
            foreach (var other in statics)
            {
                if (!Live(other)) continue;
                Vector2 n;
                float depth = other.Penetration(mine.Centre(), mine.WorldRadius(), m_Velocity, out n);
                if (other.isTrigger)
                {
                    if (depth <= 0) triggers.Remove(other);
                    else if (!triggers.Contains(other))
                    {
                        triggers.Add(other);
                        other.gameObject.SendMessage("OnTriggerEnter2D", mine);
                        gameObject.SendMessage("OnTriggerEnter2D", other);
                        if (!Moving(mine)) return false;
                    }
                }
                else if (depth > 0)
                {
                    Vector2 v = m_Velocity;
                    float vn = Vector2.Dot(v, n);
                    if (vn < 0) m_Velocity = v - 2 * vn * n;
                    transform.position += (Vector3)(n * depth);
                    if (contacts.Contains(other)) continue;
                    contacts.Add(other);
                    Send("OnCollisionEnter2D", mine, other, v);
                    if (!Moving(mine)) return false;
                }
                else if (depth < -Physics2D.Skin && contacts.Remove(other))
                {
                    Send("OnCollisionExit2D", mine, other, m_Velocity);
                    if (!Moving(mine)) return false;
                }
            }
            return true;
        }

        // Each side hears of the other: the ball gets the static collider, the static object gets the ball.
        void Send(string message, Collider2D mine, Collider2D other, Vector2 v)
        {
            gameObject.SendMessage(message, new Collision2D(other, mine, -v));
            other.gameObject.SendMessage(message, new Collision2D(mine, other, v));
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Centre()
        {
            Vector3 s = transform.lossyScale;
            return (Vector2)transform.position + new Vector2(offset.x * s.x, offset.y * s.y);
        }

        // How deep a circle (centre p, radius r) overlaps this collider (negative: the gap between them), and the
        // normal pushing the circle out. v (the circle's velocity) picks a normal when the centres coincide.
        internal abstract float Penetration(Vector2 p, float r, Vector2 v, out Vector2 n);

        // Distance a circle of radius r travels from o along the unit direction dir before touching this collider
        // (0 when it starts touching; infinity when it never does).
        internal abstract float Cast(Vector2 o, float r, Vector2 dir);

        internal static float RayCircle(Vector2 o, Vector2 dir, Vector2 centre, float radius)
        {
            Vector2 m = o - centre;
            float b = Vector2.Dot(m, dir), k = m.sqrMagnitude - radius * radius;
            if (k <= 0) return 0;
            float disc = b * b - k;
            if (b > 0 || disc < 0) return float.PositiveInfinity;
            return -b - Mathf.Sqrt(disc);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }

        internal override float Penetration(Vector2 p, float r, Vector2 v, out Vector2 n)
        {
            Vector2 d = p - Centre();
            float dist = d.magnitude;
            n = dist > 1e-6f ? d / dist : (v.sqrMagnitude > 0 ? -v.normalized : Vector2.up);
            return r + WorldRadius() - dist;
        }

        internal override float Cast(Vector2 o, float r, Vector2 dir)
        {
            return RayCircle(o, dir, Centre(), r + WorldRadius());
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        Vector2 HalfSize()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y)) * 0.5f;
        }

        internal override float Penetration(Vector2 p, float r, Vector2 v, out Vector2 n)
        {
            Vector2 h = HalfSize(), d = p - Centre();
            Vector2 q = new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
            if (q.x != d.x || q.y != d.y)
            {
                Vector2 e = d - q;
                float dist = e.magnitude;
                n = e / dist;
                return r - dist;
            }
            // Centre inside the box: out along the axis of least penetration.
            float px = h.x - Mathf.Abs(d.x), py = h.y - Mathf.Abs(d.y);
            if (px < py)
            {
                n = new Vector2(d.x < 0 ? -1 : 1, 0);
                return r + px;
            }
            n = new Vector2(0, d.y < 0 ? -1 : 1);
            return r + py;
        }

        internal override float Cast(Vector2 o, float r, Vector2 dir)
        {
            Vector2 n, c = Centre(), h = HalfSize();
            if (Penetration(o, r, dir, out n) >= 0) return 0;
            // The box grown by r: four flat sides and four rounded corners.
            float best = Mathf.Min(Side(o.x - c.x, o.y - c.y, dir.x, dir.y, h.x + r, h.y),
                Side(o.y - c.y, o.x - c.x, dir.y, dir.x, h.y + r, h.x));
            for (int sx = -1; sx <= 1; sx += 2)
                for (int sy = -1; sy <= 1; sy += 2)
                    best = Mathf.Min(best, RayCircle(o, dir, c + new Vector2(sx * h.x, sy * h.y), r));
            return best;
        }

        // Ray (o, d) relative to the centre against the sides x = -ex / +ex that face it, for |y| <= ey.
        static float Side(float ox, float oy, float dx, float dy, float ex, float ey)
        {
            if (dx == 0) return float.PositiveInfinity;
            float t = ((dx > 0 ? -ex : ex) - ox) / dx;
            return t >= 0 && Mathf.Abs(oy + dy * t) <= ey ? t : float.PositiveInfinity;
        }
    }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider, Vector2 relativeVelocity)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
            this.relativeVelocity = relativeVelocity;
        }

        // The other side of the contact, as seen by the object receiving the message.
        public Collider2D collider { get; private set; }
        public Collider2D otherCollider { get; private set; }
        public Vector2 relativeVelocity { get; private set; }
        public Transform transform { get { return collider.transform; } }
    }

    // 3D collision: only the parameter type of OnCollisionEnter(Collision); never sent here.
    public class Collision
    {
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
        public Vector2 centroid;
        public Vector2 point;
        public Vector2 normal;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        internal const float Skin = 0.5f;

        // First solid collider in the mask met by the moving circle; distance is how far its centre travelled.
        // Colliders of objects with a Rigidbody2D (the moving bodies) are not seen.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction,
            float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 dir = direction.normalized;
            var hit = new RaycastHit2D();
            foreach (var c in Engine.Components<Collider2D>())
            {
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.GetComponent<Rigidbody2D>() != null) continue;
                float t = c.Cast(origin, radius, dir);
                if (float.IsInfinity(t) || t > distance || (hit.collider != null && t >= hit.distance)) continue;
                Vector2 n;
                hit.collider = c;
                hit.distance = t;
                hit.centroid = origin + dir * t;
                c.Penetration(hit.centroid, radius, dir, out n);
                hit.normal = n;
                hit.point = hit.centroid - n * radius;
            }
            return hit;
        }

        // One fixed step, called by the engine's frame.
        internal static void Simulate(float step)
        {
            var statics = new List<Collider2D>();
            foreach (var c in Engine.Components<Collider2D>())
                if (c.GetComponent<Rigidbody2D>() == null) statics.Add(c);
            foreach (var body in new List<Rigidbody2D>(Engine.Components<Rigidbody2D>(true)))
                body.Simulate(step, statics);
        }
    }
}
