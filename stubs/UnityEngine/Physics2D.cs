// Stand-in for the engine's 2D physics (not the real engine / Box2D): Rigidbody2D integration with gravity,
// forces and drag; dynamic bodies pushed out of static solid colliders axis by axis; BoxCollider2D and
// EdgeCollider2D (solid from both sides); a contact offset within which colliders touch; collision and trigger
// messages after the step that resolved the contact; raycasts; LayerMask.
// Static colliders live in a spatial hash grid so thousands of blocks stay cheap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    /// <summary>
    /// In this stub the mask turns into an int and back only through the implicit conversions,
    /// while Unity's LayerMask also offers a value property and LayerToName.
    /// </summary>
    public struct LayerMask
    {
        int m_Mask;
        public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }
        public static int NameToLayer(string layerName) { return Host.LayerIndex(layerName); }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1f;
        public float drag;
        public float gravityScale = 1f;
        /// <summary>
        /// In this stub inertia and freezeRotation are only stored and nothing turns a body, while
        /// a Unity body rotates under torque and off-centre contacts unless its rotation is frozen.
        /// </summary>
        public float inertia;
        public bool freezeRotation;
        public RigidbodyType2D bodyType;
        internal Vector2 m_Force;
        internal bool m_Registered;
        internal readonly List<Collider2D> m_Colliders = new List<Collider2D>();

        public bool isKinematic { get { return bodyType == RigidbodyType2D.Kinematic; } set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } }
        public Vector2 position
        {
            get { Vector3 p = transform.position; return new Vector2(p.x, p.y); }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// Here mode must be given, while Unity's AddForce(force) without a mode applies
        /// ForceMode2D.Force.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / Mathf.Max(mass, 1e-4f);
            else m_Force += force;
        }

        protected internal override void EngineAwake() { Physics2D.AddBody(this); }
        protected internal override void EngineDestroy() { Physics2D.RemoveBody(this); }
        internal bool Live { get { return !m_Destroyed && m_Registered && m_GameObject.m_InScene && m_GameObject.activeInHierarchy; } }
    }

    public abstract class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        internal Rigidbody2D m_Body;
        internal bool m_Registered, m_InGrid;
        internal float m_MinX, m_MinY, m_MaxX, m_MaxY;   // cached world box (static colliders)
        internal int m_C0, m_C1, m_R0, m_R1;             // grid cells covered
        internal int m_Stamp;

        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        public Rigidbody2D attachedRigidbody { get { return m_Body != null ? m_Body : (m_GameObject == null ? null : m_GameObject.GetComponentInParent<Rigidbody2D>()); } }

        internal void Changed() { if (m_InGrid) Physics2D.MarkDirty(this); }
        internal bool Live { get { return !m_Destroyed && m_Enabled && m_Registered && m_GameObject.m_InScene && m_GameObject.activeInHierarchy; } }
        internal abstract void WorldBox(out float minX, out float minY, out float maxX, out float maxY);
        /// <summary>Ray entry distance along the unit direction, or -1.</summary>
        internal abstract float RayCast(Vector2 o, Vector2 d, float max);

        protected internal override void EngineAwake() { m_GameObject.m_ColliderCount++; Physics2D.AddCollider(this); }
        protected internal override void EngineDestroy() { if (m_Registered) { m_GameObject.m_ColliderCount--; Physics2D.RemoveCollider(this); } }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        public Vector2 size { get { return m_Size; } set { m_Size = value; Changed(); } }

        internal override void WorldBox(out float minX, out float minY, out float maxX, out float maxY)
        {
            Transform t = transform;
            Vector3 c = t.position;
            Vector3 s = t.lossyScale;
            float hx = Math.Abs(m_Size.x * s.x) * 0.5f, hy = Math.Abs(m_Size.y * s.y) * 0.5f;
            float z = t.eulerAngles.z;
            // The rotation is rounded to the nearest quarter turn, so the box stays axis-aligned.
            // A box turned 30° counts as unrotated, and one turned 60° swaps its half-widths.
            // Unity tests the truly rotated box instead.
            if (Math.Abs(Mathf.DeltaAngle(z, 90f)) < 45f || Math.Abs(Mathf.DeltaAngle(z, 270f)) < 45f) { float k = hx; hx = hy; hy = k; }
            minX = c.x - hx; maxX = c.x + hx; minY = c.y - hy; maxY = c.y + hy;
        }
        internal override float RayCast(Vector2 o, Vector2 d, float max)
        {
            float x0, y0, x1, y1; WorldBox(out x0, out y0, out x1, out y1);
            float tmin = 0f, tmax = max;
            if (!Slab(o.x, d.x, x0, x1, ref tmin, ref tmax)) return -1f;
            if (!Slab(o.y, d.y, y0, y1, ref tmin, ref tmax)) return -1f;
            return tmin;
        }
        static bool Slab(float o, float d, float lo, float hi, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-9f) return o >= lo && o <= hi;
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2) { float k = t1; t1 = t2; t2 = k; }
            if (t1 > tmin) tmin = t1;
            if (t2 < tmax) tmax = t2;
            return tmin <= tmax;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };
        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value ?? new Vector2[0]; Changed(); } }

        internal Vector2 WorldPoint(int i)
        {
            Vector3 p = transform.TransformPoint(new Vector3(m_Points[i].x, m_Points[i].y, 0f));
            return new Vector2(p.x, p.y);
        }
        internal override void WorldBox(out float minX, out float minY, out float maxX, out float maxY)
        {
            minX = minY = float.MaxValue; maxX = maxY = float.MinValue;
            for (int i = 0; i < m_Points.Length; i++)
            {
                Vector2 p = WorldPoint(i);
                minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x); minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y);
            }
        }
        /// <summary>Height of the edge at x (highest segment spanning x), or NaN.</summary>
        internal float HeightAt(float xa, float xb)
        {
            float best = float.NaN;
            for (int i = 0; i + 1 < m_Points.Length; i++)
            {
                Vector2 a = WorldPoint(i), b = WorldPoint(i + 1);
                float lo = Math.Min(a.x, b.x), hi = Math.Max(a.x, b.x);
                if (hi < xa || lo > xb) continue;
                float x = Math.Max(lo, Math.Min(hi, (xa + xb) * 0.5f));
                float y = Math.Abs(b.x - a.x) < 1e-6f ? Math.Max(a.y, b.y) : a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
                if (float.IsNaN(best) || y > best) best = y;
            }
            return best;
        }
        internal override float RayCast(Vector2 o, Vector2 d, float max)
        {
            float best = -1f;
            for (int i = 0; i + 1 < m_Points.Length; i++)
            {
                Vector2 a = WorldPoint(i), b = WorldPoint(i + 1), e = b - a;
                float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 ao = a - o;
                float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
                if (t < 0f || t > max || u < 0f || u > 1f || (best >= 0f && t >= best)) continue;
                best = t;
            }
            return best;
        }
        internal bool Overlaps(float x0, float y0, float x1, float y1)
        {
            for (int i = 0; i + 1 < m_Points.Length; i++)
            {
                Vector2 a = WorldPoint(i), b = WorldPoint(i + 1);
                // clip the segment against the box (Liang-Barsky)
                float t0 = 0f, t1 = 1f, dx = b.x - a.x, dy = b.y - a.y;
                if (Clip(-dx, a.x - x0, ref t0, ref t1) && Clip(dx, x1 - a.x, ref t0, ref t1) && Clip(-dy, a.y - y0, ref t0, ref t1) && Clip(dy, y1 - a.y, ref t0, ref t1)) return true;
            }
            return false;
        }
        static bool Clip(float p, float q, ref float t0, ref float t1)
        {
            if (Math.Abs(p) < 1e-9f) return q >= 0f;
            float r = q / p;
            if (p < 0f) { if (r > t1) return false; if (r > t0) t0 = r; }
            else { if (r < t0) return false; if (r < t1) t1 = r; }
            return true;
        }
    }

    /// <summary>
    /// Only the two colliders and relativeVelocity are given here, while Unity's Collision2D also
    /// carries contact points, normals, the other rigidbody and its game object.
    /// </summary>
    public class Collision2D
    {
        /// <summary>The other collider.</summary>
        public Collider2D collider { get; internal set; }
        /// <summary>This object's own collider.</summary>
        public Collider2D otherCollider { get; internal set; }
        /// <summary>This side's velocity minus the other side's velocity at impact.</summary>
        public Vector2 relativeVelocity { get; internal set; }
    }

    public struct RaycastHit2D
    {
        /// <summary>
        /// In this stub only collider and distance are set, while Unity's RaycastHit2D also reports
        /// point, normal and fraction.
        /// </summary>
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        /// <summary>
        /// In this stub gravity is a readonly field and can't be changed, while Unity's
        /// Physics2D.gravity is a settable property whose default is this same (0, -9.81).
        /// </summary>
        public static readonly Vector2 gravity = new Vector2(0f, -9.81f);

        const float kCell = 2f, kEps = 1e-4f;
        /// <summary>Colliders closer than this touch: the step closes the gap and stops the body (the engine's default).</summary>
        const float kContactOffset = 0.01f;
        static readonly Dictionary<long, List<Collider2D>> s_Grid = new Dictionary<long, List<Collider2D>>();
        static readonly List<Collider2D> s_Static = new List<Collider2D>();
        static readonly List<Rigidbody2D> s_Bodies = new List<Rigidbody2D>();
        static readonly HashSet<Collider2D> s_Dirty = new HashSet<Collider2D>();
        static readonly Dictionary<(Collider2D, Collider2D), Collision2D> s_Contacts = new Dictionary<(Collider2D, Collider2D), Collision2D>();
        static readonly HashSet<(Collider2D, Collider2D)> s_Triggers = new HashSet<(Collider2D, Collider2D)>();
        static int s_Stamp;

        // ---- registration ----
        internal static void AddBody(Rigidbody2D b)
        {
            if (b.m_Registered) return;
            b.m_Registered = true;
            s_Bodies.Add(b);
            foreach (Collider2D c in b.m_GameObject.GetComponentsInChildren<Collider2D>(true))
                if (c.m_Registered && c.m_Body == null) { Unbin(c); c.m_Body = b; b.m_Colliders.Add(c); }
        }
        internal static void RemoveBody(Rigidbody2D b)
        {
            if (!b.m_Registered) return;
            b.m_Registered = false;
            s_Bodies.Remove(b);
            foreach (Collider2D c in b.m_Colliders.ToArray()) { c.m_Body = null; if (!c.m_Destroyed) Bin(c); }
            b.m_Colliders.Clear();
        }
        internal static void AddCollider(Collider2D c)
        {
            if (c.m_Registered) return;
            c.m_Registered = true;
            Rigidbody2D b = c.m_GameObject.GetComponentInParent<Rigidbody2D>();
            if (b != null && b.m_Registered) { c.m_Body = b; b.m_Colliders.Add(c); }
            else Bin(c);
        }
        internal static void RemoveCollider(Collider2D c)
        {
            c.m_Registered = false;
            if (c.m_Body != null) { c.m_Body.m_Colliders.Remove(c); c.m_Body = null; }
            Unbin(c);
        }
        static long Key(int cx, int cy) { return ((long)cx << 32) ^ (uint)cy; }
        static int Cell(float v) { return (int)Math.Floor(v / kCell); }
        static void Bin(Collider2D c)
        {
            if (c.m_InGrid) Unbin(c);
            c.WorldBox(out c.m_MinX, out c.m_MinY, out c.m_MaxX, out c.m_MaxY);
            c.m_C0 = Cell(c.m_MinX); c.m_C1 = Cell(c.m_MaxX); c.m_R0 = Cell(c.m_MinY); c.m_R1 = Cell(c.m_MaxY);
            for (int x = c.m_C0; x <= c.m_C1; x++)
                for (int y = c.m_R0; y <= c.m_R1; y++)
                {
                    List<Collider2D> l;
                    if (!s_Grid.TryGetValue(Key(x, y), out l)) s_Grid[Key(x, y)] = l = new List<Collider2D>();
                    l.Add(c);
                }
            c.m_InGrid = true;
            s_Static.Add(c);
        }
        static void Unbin(Collider2D c)
        {
            if (!c.m_InGrid) return;
            for (int x = c.m_C0; x <= c.m_C1; x++)
                for (int y = c.m_R0; y <= c.m_R1; y++)
                {
                    List<Collider2D> l;
                    if (s_Grid.TryGetValue(Key(x, y), out l)) { l.Remove(c); if (l.Count == 0) s_Grid.Remove(Key(x, y)); }
                }
            c.m_InGrid = false;
            s_Static.Remove(c);
            s_Dirty.Remove(c);
        }
        internal static void MarkDirty(Collider2D c) { if (c.m_InGrid) s_Dirty.Add(c); }
        internal static void OnTransformChanged(GameObject go)
        {
            foreach (Component c in go.m_Components) if (c is Collider2D col && col.m_InGrid) s_Dirty.Add(col);
        }
        static void Refresh()
        {
            if (s_Dirty.Count == 0) return;
            var list = new List<Collider2D>(s_Dirty);
            s_Dirty.Clear();
            foreach (Collider2D c in list) if (c.m_InGrid && !c.m_Destroyed) Bin(c);
        }
        internal static void Prune()
        {
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (var k in new List<(Collider2D, Collider2D)>(s_Contacts.Keys)) if (k.Item1.m_Destroyed || k.Item2.m_Destroyed) s_Contacts.Remove(k);
            s_Triggers.RemoveWhere(k => k.Item1.m_Destroyed || k.Item2.m_Destroyed);
        }
        internal static void ResetAll()
        {
            s_Grid.Clear(); s_Static.Clear(); s_Bodies.Clear(); s_Dirty.Clear(); s_Contacts.Clear(); s_Triggers.Clear();
        }

        /// <summary>Live static colliders whose box overlaps the given box (deduplicated).</summary>
        static void Query(float x0, float y0, float x1, float y1, List<Collider2D> into)
        {
            into.Clear();
            int stamp = ++s_Stamp;
            int c0 = Cell(x0), c1 = Cell(x1), r0 = Cell(y0), r1 = Cell(y1);
            if ((long)(c1 - c0 + 1) * (r1 - r0 + 1) > 1024)
            {
                foreach (Collider2D c in s_Static)
                    if (c.Live && c.m_MaxX >= x0 && c.m_MinX <= x1 && c.m_MaxY >= y0 && c.m_MinY <= y1) into.Add(c);
                return;
            }
            for (int x = c0; x <= c1; x++)
                for (int y = r0; y <= r1; y++)
                {
                    List<Collider2D> l;
                    if (!s_Grid.TryGetValue(Key(x, y), out l)) continue;
                    foreach (Collider2D c in l)
                    {
                        if (c.m_Stamp == stamp) continue;
                        c.m_Stamp = stamp;
                        if (c.Live && c.m_MaxX >= x0 && c.m_MinX <= x1 && c.m_MaxY >= y0 && c.m_MinY <= y1) into.Add(c);
                    }
                }
        }
        static void Box(Collider2D c, out float x0, out float y0, out float x1, out float y1)
        {
            if (c.m_InGrid) { x0 = c.m_MinX; y0 = c.m_MinY; x1 = c.m_MaxX; y1 = c.m_MaxY; }
            else c.WorldBox(out x0, out y0, out x1, out y1);
        }

        // ---- simulation ----
        sealed class Hit { public Collider2D Mine, Other; public Vector2 RelVel; }

        internal static void Step(float dt)
        {
            Refresh();
            var hits = new List<Hit>();
            var cand = new List<Collider2D>();
            foreach (Rigidbody2D b in s_Bodies.ToArray())
            {
                if (!b.Live || b.bodyType == RigidbodyType2D.Static) continue;
                if (b.bodyType == RigidbodyType2D.Kinematic) { if (b.velocity != Vector2.zero) b.position += b.velocity * dt; continue; }
                Vector2 v = b.velocity + gravity * (b.gravityScale * dt) + b.m_Force * (dt / Mathf.Max(b.mass, 1e-4f));
                b.m_Force = Vector2.zero;
                if (b.drag > 0f) v *= 1f / (1f + b.drag * dt);
                Vector2 impact = v;
                Vector3 p3 = b.transform.position;
                Vector2 pos = new Vector2(p3.x, p3.y);
                if (MoveAxis(b, ref pos, v.x * dt, true, impact, hits, cand)) v.x = 0f;
                if (MoveAxis(b, ref pos, v.y * dt, false, impact, hits, cand)) v.y = 0f;
                b.velocity = v;
                if (pos.x != p3.x || pos.y != p3.y) b.transform.position = new Vector3(pos.x, pos.y, p3.z);
            }
            Dispatch(hits, cand);
        }

        static IEnumerable<Collider2D> Solids(Rigidbody2D b)
        {
            foreach (Collider2D c in b.m_Colliders) if (c.Live && !c.isTrigger) yield return c;
        }
        /// <summary>
        /// Only bodies that are not Dynamic are gathered, so two dynamic bodies pass through each
        /// other in this stub, while Unity makes dynamic bodies collide and push each other apart.
        /// </summary>
        static IEnumerable<Collider2D> KinematicColliders(Rigidbody2D self)
        {
            foreach (Rigidbody2D o in s_Bodies)
                if (o != self && o.Live && o.bodyType != RigidbodyType2D.Dynamic)
                    foreach (Collider2D c in o.m_Colliders) if (c.Live) yield return c;
        }

        /// <summary>Moves the body along one axis and pushes it out of static solids; true when it hit one.</summary>
        static bool MoveAxis(Rigidbody2D b, ref Vector2 pos, float delta, bool xAxis, Vector2 impact, List<Hit> hits, List<Collider2D> cand)
        {
            // A contact is recorded only when the body moves toward the other collider on that
            // axis during the step. A body at rest against a wall, with zero horizontal velocity,
            // adds no hit for it, so the next dispatch sends OnCollisionExit2D while the two still
            // touch. Unity sends no exit while colliders stay in contact.
            if (delta == 0f) return false;
            Vector2 start = pos;
            if (xAxis) pos.x += delta; else pos.y += delta;
            Vector2 shift = pos - start;
            bool any = false;
            foreach (Collider2D mine in Solids(b))
            {
                float ax0, ay0, ax1, ay1; mine.WorldBox(out ax0, out ay0, out ax1, out ay1);
                Vector2 pre = new Vector2(ax0, ay0);
                ax0 += shift.x; ax1 += shift.x; ay0 += shift.y; ay1 += shift.y;
                Query(Math.Min(ax0, pre.x) - kContactOffset, Math.Min(ay0, pre.y) - kContactOffset, ax1 + Math.Abs(shift.x) + kContactOffset, ay1 + Math.Abs(shift.y) + kContactOffset, cand);
                foreach (Collider2D k in KinematicColliders(b)) cand.Add(k);
                float push = 0f;
                Collider2D hitCol = null;
                foreach (Collider2D o in cand)
                {
                    if (o.isTrigger || o.m_GameObject == b.m_GameObject) continue;
                    float bx0, by0, bx1, by1; Box(o, out bx0, out by0, out bx1, out by1);
                    float p;
                    if (o is EdgeCollider2D edge)
                    {
                        // Edges stop only vertical motion, using the edge's height under the box's
                        // horizontal middle. A body moving sideways goes straight through an edge,
                        // while Unity treats an edge as a solid line from every direction.
                        if (xAxis) continue;
                        float h = edge.HeightAt(ax0, ax1);
                        if (float.IsNaN(h)) continue;
                        if (delta < 0f)
                        {
                            if (pre.y < h - 0.05f || ay0 >= h + kContactOffset) continue;
                            p = h - ay0;
                        }
                        else
                        {
                            if (pre.y + (ay1 - ay0) > h + 0.05f || ay1 <= h - kContactOffset) continue;
                            p = h - ay1;
                        }
                    }
                    else
                    {
                        float ex0 = ax0, ey0 = ay0, ex1 = ax1, ey1 = ay1;
                        if (xAxis) { if (delta > 0f) ex1 += kContactOffset; else ex0 -= kContactOffset; }
                        else { if (delta > 0f) ey1 += kContactOffset; else ey0 -= kContactOffset; }
                        if (ex1 - bx0 <= kEps || bx1 - ex0 <= kEps || ey1 - by0 <= kEps || by1 - ey0 <= kEps) continue;
                        if (xAxis) p = delta > 0f ? bx0 - ax1 : bx1 - ax0;
                        else p = delta > 0f ? by0 - ay1 : by1 - ay0;
                        if ((Math.Sign(p) == Math.Sign(delta) && Math.Abs(p) > kContactOffset) || Math.Abs(p) > Math.Abs(delta) + 0.5f) continue;
                    }
                    if (hitCol == null || Math.Abs(p) > Math.Abs(push)) push = p;
                    hitCol = o;
                    Rigidbody2D ob = o.m_Body;
                    hits.Add(new Hit { Mine = mine, Other = o, RelVel = impact - (ob != null ? ob.velocity : Vector2.zero) });
                }
                if (hitCol != null)
                {
                    any = true;
                    if (xAxis) { pos.x += push; shift.x += push; } else { pos.y += push; shift.y += push; }
                }
            }
            return any;
        }

        static void Dispatch(List<Hit> hits, List<Collider2D> cand)
        {
            // collisions
            var now = new Dictionary<(Collider2D, Collider2D), Collision2D>();
            foreach (Hit h in hits)
            {
                var key = (h.Mine, h.Other);
                Collision2D col;
                if (!now.TryGetValue(key, out col))
                {
                    col = new Collision2D { collider = h.Other, otherCollider = h.Mine, relativeVelocity = h.RelVel };
                    now[key] = col;
                }
            }
            var events = new List<Action>();
            foreach (var kv in now)
            {
                string msg = s_Contacts.ContainsKey(kv.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
                Collision2D c = kv.Value;
                events.Add(() => SendCollision(msg, c));
            }
            foreach (var kv in s_Contacts)
                if (!now.ContainsKey(kv.Key)) { Collision2D c = kv.Value; events.Add(() => SendCollision("OnCollisionExit2D", c)); }
            s_Contacts.Clear();
            foreach (var kv in now) s_Contacts[kv.Key] = kv.Value;

            // triggers
            var trig = new HashSet<(Collider2D, Collider2D)>();
            foreach (Rigidbody2D b in s_Bodies)
            {
                if (!b.Live) continue;
                foreach (Collider2D mine in b.m_Colliders)
                {
                    if (!mine.Live) continue;
                    float x0, y0, x1, y1; mine.WorldBox(out x0, out y0, out x1, out y1);
                    Query(x0, y0, x1, y1, cand);
                    foreach (Rigidbody2D ob in s_Bodies)
                        if (ob != b && ob.Live && ob.GetInstanceID() < b.GetInstanceID()) foreach (Collider2D c in ob.m_Colliders) if (c.Live) cand.Add(c);
                    foreach (Collider2D o in cand)
                    {
                        if (!(mine.isTrigger || o.isTrigger) || o.m_GameObject == mine.m_GameObject) continue;
                        float bx0, by0, bx1, by1; Box(o, out bx0, out by0, out bx1, out by1);
                        // Trigger overlap is tested on axis-aligned boxes and refined only for
                        // edges, while Unity tests the true collider shapes.
                        if (x1 < bx0 || bx1 < x0 || y1 < by0 || by1 < y0) continue;
                        if (o is EdgeCollider2D e && !e.Overlaps(x0, y0, x1, y1)) continue;
                        if (mine is EdgeCollider2D me && !me.Overlaps(bx0, by0, bx1, by1)) continue;
                        trig.Add((mine, o));
                    }
                }
            }
            foreach (var p in trig)
            {
                var q = p;
                string msg = s_Triggers.Contains(p) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                events.Add(() => SendTrigger(msg, q.Item1, q.Item2));
            }
            foreach (var p in s_Triggers)
                if (!trig.Contains(p)) { var q = p; events.Add(() => SendTrigger("OnTriggerExit2D", q.Item1, q.Item2)); }
            s_Triggers.Clear();
            s_Triggers.UnionWith(trig);
            foreach (Action a in events) a();
        }

        static void SendTo(Collider2D self, string msg, object arg)
        {
            if (self == null || self.m_GameObject == null) return;
            self.m_GameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody2D b = self.m_Body;
            if (b != null && b.m_GameObject != self.m_GameObject) b.m_GameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
        }
        static void SendCollision(string msg, Collision2D c)
        {
            SendTo(c.otherCollider, msg, c);
            var back = new Collision2D { collider = c.otherCollider, otherCollider = c.collider, relativeVelocity = -c.relativeVelocity };
            SendTo(c.collider, msg, back);
        }
        static void SendTrigger(string msg, Collider2D a, Collider2D b)
        {
            SendTo(a, msg, b);
            SendTo(b, msg, a);
        }

        // ---- queries ----
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D[] all = RaycastAll(origin, direction, distance, layerMask);
            return all.Length > 0 ? all[0] : default(RaycastHit2D);
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Refresh();
            var result = new List<RaycastHit2D>();
            Vector2 end = origin + direction * distance;
            var cand = new List<Collider2D>();
            Query(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y), Math.Max(origin.x, end.x), Math.Max(origin.y, end.y), cand);
            foreach (Rigidbody2D b in s_Bodies) if (b.Live) foreach (Collider2D c in b.m_Colliders) if (c.Live) cand.Add(c);
            foreach (Collider2D c in cand)
            {
                if (((layerMask >> c.m_GameObject.layer) & 1) == 0) continue;
                float t = c.RayCast(origin, direction, distance);
                if (t < 0f) continue;
                result.Add(new RaycastHit2D { collider = c, distance = t });
            }
            result.Sort((a, b) => a.distance.CompareTo(b.distance));
            return result.ToArray();
        }
    }
}
