// Stand-in for UnityEngine (Unity engine): Physics2D, a small 2D world (circles against circles, boxes and edges) with casts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A collider's outline in world space: a circle, a closed polygon or an open chain of segments.</summary>
    internal struct Shape2D
    {
        public int kind; // 0 circle, 1 polygon, 2 chain
        public Vector2 center;
        public float radius;
        public Vector2[] pts;
        public Vector2 min;
        public Vector2 max;

        public static Shape2D Circle(Vector2 c, float r)
        {
            return new Shape2D { kind = 0, center = c, radius = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };
        }

        public static Shape2D Polygon(Vector2[] p) { return Points(1, p); }
        public static Shape2D Chain(Vector2[] p) { return Points(2, p); }

        static Shape2D Points(int kind, Vector2[] p)
        {
            Shape2D s = new Shape2D { kind = kind, pts = p, min = p[0], max = p[0] };
            foreach (Vector2 v in p)
            {
                s.min = Vector2.Min(s.min, v);
                s.max = Vector2.Max(s.max, v);
            }
            return s;
        }

        int SegmentCount { get { return kind == 1 ? pts.Length : pts.Length - 1; } }
        Vector2 A(int i) { return pts[i]; }
        Vector2 B(int i) { return pts[(i + 1) % pts.Length]; }

        public bool Contains(Vector2 p)
        {
            if (kind == 0) return (p - center).sqrMagnitude <= radius * radius;
            if (kind == 2) return false;
            bool inside = false;
            for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
            {
                if ((pts[i].y > p.y) != (pts[j].y > p.y)
                    && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        /// <summary>The nearest point of the outline (the circle's rim, the polygon's or chain's edges).</summary>
        public Vector2 ClosestOnOutline(Vector2 p)
        {
            if (kind == 0)
            {
                Vector2 d = p - center;
                float m = d.magnitude;
                return m > 1e-6f ? center + d / m * radius : center + new Vector2(0f, radius);
            }
            Vector2 best = pts[0];
            float bestD = float.MaxValue;
            for (int i = 0; i < SegmentCount; i++)
            {
                Vector2 q = Geometry2D.ClosestOnSegment(p, A(i), B(i));
                float d = (p - q).sqrMagnitude;
                if (d < bestD)
                {
                    bestD = d;
                    best = q;
                }
            }
            return best;
        }

        /// <summary>Distance from p to the shape's area (0 inside) and the nearest point of it.</summary>
        public float Distance(Vector2 p, out Vector2 nearest)
        {
            if (Contains(p))
            {
                nearest = p;
                return 0f;
            }
            nearest = ClosestOnOutline(p);
            return (p - nearest).magnitude;
        }

        /// <summary>
        /// First time t along origin + dir * t (dir normalized) at which a circle of radius r touches the shape, with the
        /// touching point and the surface normal there. A start already touching gives t = 0.
        /// </summary>
        public bool Cast(Vector2 origin, Vector2 dir, float r, out float t, out Vector2 point, out Vector2 normal)
        {
            t = 0f;
            point = origin;
            normal = -dir;
            if (Distance(origin, out Vector2 near) <= r && (r > 0f || Contains(origin)))
            {
                point = near;
                return true;
            }
            if (kind == 0)
            {
                if (!Geometry2D.RayCircle(origin, dir, center, radius + r, out t)) return false;
                Vector2 c = origin + dir * t;
                normal = (c - center).normalized;
                point = center + normal * radius;
                return true;
            }
            bool found = false;
            t = float.MaxValue;
            for (int i = 0; i < SegmentCount; i++)
            {
                Vector2 a = A(i), b = B(i);
                Vector2 e = b - a;
                Vector2 n = new Vector2(-e.y, e.x).normalized;
                if (Vector2.Dot(n, dir) > 0f) n = -n;
                if (Geometry2D.RaySegment(origin, dir, a + n * r, b + n * r, out float ts) && ts < t)
                {
                    t = ts;
                    normal = n;
                    point = origin + dir * ts - n * r;
                    found = true;
                }
                if (r <= 0f) continue;
                foreach (Vector2 end in new[] { a, b })
                {
                    if (Geometry2D.RayCircle(origin, dir, end, r, out float tc) && tc < t)
                    {
                        t = tc;
                        normal = (origin + dir * tc - end).normalized;
                        point = end;
                        found = true;
                    }
                }
            }
            return found;
        }
    }

    internal static class Geometry2D
    {
        public static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

        public static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float len2 = e.sqrMagnitude;
            if (len2 < 1e-12f) return a;
            float s = Mathf.Clamp01(Vector2.Dot(p - a, e) / len2);
            return a + e * s;
        }

        /// <summary>Entering hit of a ray with a circle; false if the ray starts inside or misses.</summary>
        public static bool RayCircle(Vector2 o, Vector2 d, Vector2 c, float r, out float t)
        {
            t = 0f;
            Vector2 f = o - c;
            float b = Vector2.Dot(f, d);
            float cc = f.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (cc <= 0f || disc < 0f) return false;
            t = -b - Mathf.Sqrt(disc);
            return t >= 0f;
        }

        public static bool RaySegment(Vector2 o, Vector2 d, Vector2 a, Vector2 b, out float t)
        {
            t = 0f;
            Vector2 e = b - a;
            float denom = Cross(d, e);
            if (Mathf.Abs(denom) < 1e-9f) return false;
            Vector2 ao = a - o;
            t = Cross(ao, e) / denom;
            float s = Cross(ao, d) / denom;
            return t >= 0f && s >= 0f && s <= 1f;
        }

        public static bool SegmentsIntersect(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            float d1 = Cross(b - a, c - a), d2 = Cross(b - a, d - a);
            float d3 = Cross(d - c, a - c), d4 = Cross(d - c, b - c);
            return d1 * d2 <= 0f && d3 * d4 <= 0f;
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;

        static readonly int[] ignoreMatrix = new int[32];
        static Dictionary<(int, int), Pair> contacts = new Dictionary<(int, int), Pair>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        /// <summary>
        /// Bounciness used for a solid contact when neither collider (nor its body) has a PhysicsMaterial2D: 1 reflects
        /// the velocity off the surface.
        /// </summary>
        public static float defaultBounciness { get; set; } = 1f;

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoreMatrix[layer1] |= 1 << layer2;
                ignoreMatrix[layer2] |= 1 << layer1;
            }
            else
            {
                ignoreMatrix[layer1] &= ~(1 << layer2);
                ignoreMatrix[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (ignoreMatrix[layer1] & (1 << layer2)) != 0;
        }

        internal static void Reset()
        {
            Array.Clear(ignoreMatrix, 0, ignoreMatrix.Length);
            contacts.Clear();
            gravity = new Vector2(0f, -9.81f);
            queriesHitTriggers = true;
            queriesStartInColliders = true;
            defaultBounciness = 1f;
            LayerMask.ResetLayerNames();
        }

        // ---- queries ----

        struct Candidate
        {
            public Collider2D collider;
            public Shape2D shape;
        }

        static List<Candidate> Candidates(int layerMask)
        {
            List<Candidate> list = new List<Candidate>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (!(c is Collider2D col) || ((1 << col.gameObject.layer) & layerMask) == 0) continue;
                if (col.isTrigger && !queriesHitTriggers) continue;
                if (!col.InWorld) continue;
                list.Add(new Candidate { collider = col, shape = col.WorldShape() });
            }
            return list;
        }

        static List<RaycastHit2D> CastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            Vector2 dir = direction.normalized;
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            foreach (Candidate c in Candidates(layerMask))
            {
                if (!c.shape.Cast(origin, dir, radius, out float t, out Vector2 point, out Vector2 normal) || t > distance) continue;
                if (t == 0f && !queriesStartInColliders) continue;
                hits.Add(new RaycastHit2D
                {
                    collider = c.collider,
                    centroid = origin + dir * t,
                    point = point,
                    normal = normal,
                    distance = t,
                    fraction = float.IsInfinity(distance) || distance <= 0f ? 0f : t / distance
                });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        static int Fill(List<RaycastHit2D> hits, RaycastHit2D[] results)
        {
            int n = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = hits[i];
            return n;
        }

        static RaycastHit2D First(List<RaycastHit2D> hits)
        {
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(origin, 0f, direction, distance, layerMask));
        }

        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(start, 0f, end - start, (end - start).magnitude, layerMask));
        }

        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return Fill(CastAll(start, 0f, end - start, (end - start).magnitude, layerMask), results);
        }

        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(origin, radius, direction, distance, layerMask));
        }

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(CastAll(origin, radius, direction, distance, layerMask), results);
        }

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            foreach (Candidate c in Candidates(layerMask))
            {
                if (c.shape.Contains(point)) return c.collider;
            }
            return null;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            Shape2D probe = Shape2D.Circle(point, radius);
            foreach (Candidate c in Candidates(layerMask))
            {
                if (Touch(probe, c.shape, out _, out _, out _)) return c.collider;
            }
            return null;
        }

        // ---- contacts ----

        /// <summary>
        /// Whether two shapes overlap. When one is a circle, also the normal pointing from b towards a, the depth and
        /// a contact point; otherwise the normal is zero.
        /// </summary>
        static bool Touch(Shape2D a, Shape2D b, out Vector2 normal, out float depth, out Vector2 point)
        {
            normal = Vector2.zero;
            depth = 0f;
            point = Vector2.zero;
            if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y) return false;
            if (a.kind != 0 && b.kind == 0)
            {
                bool hit = Touch(b, a, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }
            if (a.kind == 0)
            {
                Vector2 c = a.center;
                if (b.kind == 0)
                {
                    Vector2 d = c - b.center;
                    float m = d.magnitude;
                    if (m >= a.radius + b.radius) return false;
                    normal = m > 1e-6f ? d / m : Vector2.up;
                    depth = a.radius + b.radius - m;
                    point = b.center + normal * b.radius;
                    return true;
                }
                Vector2 q = b.ClosestOnOutline(c);
                Vector2 dq = c - q;
                float dist = dq.magnitude;
                bool inside = b.Contains(c);
                if (!inside && dist >= a.radius) return false;
                normal = dist > 1e-6f ? (inside ? -dq : dq) / dist : Vector2.up;
                depth = inside ? a.radius + dist : a.radius - dist;
                point = q;
                return true;
            }
            for (int i = 0; i < a.pts.Length - 1 + (a.kind == 1 ? 1 : 0); i++)
            {
                Vector2 a0 = a.pts[i], a1 = a.pts[(i + 1) % a.pts.Length];
                for (int j = 0; j < b.pts.Length - 1 + (b.kind == 1 ? 1 : 0); j++)
                {
                    if (Geometry2D.SegmentsIntersect(a0, a1, b.pts[j], b.pts[(j + 1) % b.pts.Length])) return true;
                }
            }
            return b.Contains(a.pts[0]) || a.Contains(b.pts[0]);
        }

        sealed class Pair
        {
            public Collider2D a;
            public Collider2D b;
            public bool trigger;
            public Vector2 normal;
            public Vector2 point;
            public Vector2 relativeVelocity;
            public bool fresh;
        }

        sealed class Entry
        {
            public Collider2D collider;
            public Rigidbody2D body;
            public Shape2D shape;
        }

        static Vector2 VelocityOf(Rigidbody2D rb)
        {
            return rb == null ? Vector2.zero : rb.velocity;
        }

        static float Bounciness(Entry e)
        {
            PhysicsMaterial2D m = e.collider.sharedMaterial ?? (e.body == null ? null : e.body.sharedMaterial);
            return m == null ? -1f : m.bounciness;
        }

        /// <summary>One physics step: moves the bodies, resolves contacts and sends the enter/exit messages.</summary>
        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            List<Entry> entries = new List<Entry>();
            foreach (Component c in Engine.LiveComponents())
            {
                if (c is Rigidbody2D rb && rb.simulated) bodies.Add(rb);
                else if (c is Collider2D col && col.InWorld) entries.Add(new Entry { collider = col, body = col.attachedRigidbody });
            }

            float maxRatio = 0f;
            foreach (Rigidbody2D rb in bodies)
            {
                // A MovePosition or MoveRotation lands as a jump before the sub-steps, and a
                // dynamic body still gets gravity and keeps moving by its velocity. Unity instead
                // moves the body to the target over the next step, and gravity and drag have no
                // effect during that move.
                if (rb.hasMovePosition) rb.position = rb.movePosition;
                if (rb.hasMoveRotation) rb.rotation = rb.moveRotation;
                if (rb.IsDynamic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force * rb.InverseMass) * dt;
                }
                rb.force = Vector2.zero;
                float size = float.MaxValue;
                foreach (Entry e in entries)
                {
                    if (e.body == rb && e.collider is CircleCollider2D cc) size = Mathf.Min(size, cc.radius * cc.Scale);
                }
                if (size < float.MaxValue && size > 0f) maxRatio = Mathf.Max(maxRatio, rb.velocity.magnitude * dt / (0.25f * size));
            }

            int steps = Mathf.Clamp(Mathf.CeilToInt(maxRatio), 1, 32);
            float h = dt / steps;
            Dictionary<(int, int), Pair> now = new Dictionary<(int, int), Pair>();
            for (int s = 0; s < steps; s++)
            {
                foreach (Rigidbody2D rb in bodies)
                {
                    bool moved = rb.hasMovePosition && !rb.IsDynamic;
                    if (!moved && rb.velocity != Vector2.zero) rb.position += rb.velocity * h;
                    if (!rb.hasMoveRotation && rb.angularVelocity != 0f) rb.rotation += rb.angularVelocity * h;
                }
                foreach (Entry e in entries) e.shape = e.collider.WorldShape();
                Collide(entries, now);
            }
            foreach (Rigidbody2D rb in bodies)
            {
                rb.hasMovePosition = false;
                rb.hasMoveRotation = false;
            }

            Dictionary<(int, int), Pair> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(int, int), Pair> kv in now)
            {
                if (!before.ContainsKey(kv.Key)) Deliver(kv.Value, true);
            }
            foreach (KeyValuePair<(int, int), Pair> kv in before)
            {
                if (!now.ContainsKey(kv.Key)) Deliver(kv.Value, false);
            }
        }

        static void Collide(List<Entry> entries, Dictionary<(int, int), Pair> found)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                Entry x = entries[i];
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry y = entries[j];
                    if (x.body != null && x.body == y.body) continue;
                    bool xs = x.body == null, ys = y.body == null;
                    if (xs && ys) continue;
                    bool trigger = x.collider.isTrigger || y.collider.isTrigger;
                    bool xd = !xs && x.body.IsDynamic, yd = !ys && y.body.IsDynamic;
                    // Contacts, trigger ones too, need a dynamic body or a kinematic one with full kinematic contacts.
                    bool xc = xd || (!xs && x.body.useFullKinematicContacts), yc = yd || (!ys && y.body.useFullKinematicContacts);
                    if (!xc && !yc) continue;
                    if (GetIgnoreLayerCollision(x.collider.gameObject.layer, y.collider.gameObject.layer)) continue;
                    if (!Touch(x.shape, y.shape, out Vector2 n, out float depth, out Vector2 point)) continue;

                    var key = (x.collider.GetInstanceID(), y.collider.GetInstanceID());
                    if (!found.TryGetValue(key, out Pair pair))
                    {
                        pair = new Pair { a = x.collider, b = y.collider, trigger = trigger, normal = n, point = point };
                        pair.relativeVelocity = VelocityOf(y.body) - VelocityOf(x.body);
                        found[key] = pair;
                    }
                    // A pair with no circle yields a zero normal. So box against box, box against
                    // edge or edge against edge gets its Enter/Exit messages but is never pushed
                    // apart or bounced, unlike Unity, where such shapes collide solidly.
                    if (trigger || n == Vector2.zero) continue;
                    Resolve(x, y, n, depth);
                    x.shape = x.collider.WorldShape();
                    y.shape = y.collider.WorldShape();
                }
            }
        }

        // Pushes the dynamic side(s) apart along n (pointing from y to x) and reflects the approaching velocity.
        static void Resolve(Entry x, Entry y, Vector2 n, float depth)
        {
            Rigidbody2D bx = x.body, by = y.body;
            float ix = bx == null ? 0f : bx.InverseMass, iy = by == null ? 0f : by.InverseMass;
            if (ix + iy <= 0f) return;
            if (bx != null && ix > 0f) bx.position += n * (depth * ix / (ix + iy));
            if (by != null && iy > 0f) by.position -= n * (depth * iy / (ix + iy));
            float vn = Vector2.Dot(VelocityOf(bx) - VelocityOf(by), n);
            if (vn >= 0f) return;
            float e = Mathf.Max(Bounciness(x), Bounciness(y));
            // With no material on either side, the bounce falls back to defaultBounciness, which
            // is 1 unless changed, so contacts are elastic by default. In Unity, a collider
            // without a material bounces with 0.
            if (e < 0f) e = defaultBounciness;
            // The impulse acts along the normal only: there is no friction and no change to
            // angularVelocity. In Unity, contacts apply friction and can spin the bodies.
            float j = -(1f + e) * vn / (ix + iy);
            if (bx != null && ix > 0f) bx.velocity += n * (j * ix);
            if (by != null && iy > 0f) by.velocity -= n * (j * iy);
        }

        static void Deliver(Pair p, bool enter)
        {
            if (p.a == null || p.b == null) return;
            // Only Enter2D and Exit2D messages exist here, sent when the set of touching pairs
            // changes between steps. Unity also sends OnCollisionStay2D and OnTriggerStay2D for
            // each step a contact lasts.
            string message = (p.trigger ? "OnTrigger" : "OnCollision") + (enter ? "Enter2D" : "Exit2D");
            if (p.trigger)
            {
                Send(p.a, message, p.b);
                Send(p.b, message, p.a);
                return;
            }
            Send(p.a, message, MakeCollision(p.a, p.b, p.normal, p.point, p.relativeVelocity));
            Send(p.b, message, MakeCollision(p.b, p.a, -p.normal, p.point, -p.relativeVelocity));
        }

        // The collision as seen by self: normal points towards self, relative velocity is the other's minus self's.
        static Collision2D MakeCollision(Collider2D self, Collider2D other, Vector2 normal, Vector2 point, Vector2 relativeVelocity)
        {
            Collision2D c = new Collision2D
            {
                collider = other,
                otherCollider = self,
                rigidbody = other.attachedRigidbody,
                otherRigidbody = self.attachedRigidbody,
                relativeVelocity = relativeVelocity
            };
            c.contactList = new[]
            {
                new ContactPoint2D { point = point, normal = normal, collider = other, otherCollider = self }
            };
            return c;
        }

        // Unity sends the message to the collider's object and to its body's object, enabled or not.
        static void Send(Collider2D self, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            SendTo(go, message, arg);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != go) SendTo(rb.gameObject, message, arg);
        }

        static void SendTo(GameObject go, string message, object arg)
        {
            if (go == null) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && c != null) Messages.Send(c, message, arg);
            }
        }
    }
}
