// Stand-in engine core (not the real engine): the scene registry and its indexes, the lifecycle
// (Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy), messages, Invoke, coroutines, Destroy,
// Instantiate (hierarchy clone with reference remapping) and scene loading. Driven by Host.Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Engine
    {
        const BindingFlags kAll = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- scene registry and indexes ----
        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly Dictionary<string, List<GameObject>> s_ByName = new Dictionary<string, List<GameObject>>();
        static readonly Dictionary<string, List<GameObject>> s_ByTag = new Dictionary<string, List<GameObject>>();
        static readonly Dictionary<Type, List<Component>> s_ByType = new Dictionary<Type, List<Component>>();
        static bool s_BulkUnload;
        static int s_Order;
        internal static int s_PrefabScope;
        internal static bool s_Building;
        internal static bool s_InFrame;
        static readonly List<Component> s_Deferred = new List<Component>();
        static readonly List<Component> s_Tickers = new List<Component>();
        static readonly List<Component> s_StartPending = new List<Component>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> s_DelayedDestroy = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        internal static readonly List<string> s_SceneOrder = new List<string>();
        internal static string s_ActiveScene = "";
        internal static string s_PendingLoad;
        internal static AsyncOperation s_PendingOp;

        internal static void InitGameObject(GameObject go, string name)
        {
            go.name = name;
            var t = new Transform();
            t.m_GameObject = go;
            t.m_Order = ++s_Order;
            go.m_Transform = t;
            go.m_Components.Add(t);
            if (s_PrefabScope > 0) { go.m_IsPrefab = true; return; }
            Register(go);
        }

        static void Register(GameObject go)
        {
            go.m_InScene = true;
            go.m_SceneSlot = s_Objects.Count;
            s_Objects.Add(go);
            AddIndex(s_ByName, go.name, go);
            AddIndex(s_ByTag, go.tag, go);
            foreach (Component c in go.m_Components) AddType(c);
        }

        static void AddIndex(Dictionary<string, List<GameObject>> d, string key, GameObject go)
        {
            List<GameObject> l;
            if (!d.TryGetValue(key, out l)) d[key] = l = new List<GameObject>();
            l.Add(go);
        }
        static void RemoveIndex(Dictionary<string, List<GameObject>> d, string key, GameObject go)
        {
            List<GameObject> l;
            if (d.TryGetValue(key, out l)) { l.Remove(go); if (l.Count == 0) d.Remove(key); }
        }
        static void AddType(Component c)
        {
            List<Component> l;
            if (!s_ByType.TryGetValue(c.GetType(), out l)) s_ByType[c.GetType()] = l = new List<Component>();
            l.Add(c);
        }
        static void RemoveType(Component c)
        {
            List<Component> l;
            if (!s_BulkUnload && c.m_GameObject != null && c.m_GameObject.m_InScene && s_ByType.TryGetValue(c.GetType(), out l)) l.Remove(c);
        }

        internal static void Reindex(GameObject go, string oldName, string oldTag)
        {
            if (oldName != null) { RemoveIndex(s_ByName, oldName, go); AddIndex(s_ByName, go.name, go); }
            if (oldTag != null) { RemoveIndex(s_ByTag, oldTag, go); AddIndex(s_ByTag, go.tag, go); }
        }

        static void Unregister(GameObject go)
        {
            if (!go.m_InScene) return;
            go.m_InScene = false;
            if (s_BulkUnload) return;
            int slot = go.m_SceneSlot, last = s_Objects.Count - 1;
            if (slot >= 0 && slot <= last && s_Objects[slot] == (object)go)
            {
                s_Objects[slot] = s_Objects[last];
                s_Objects[slot].m_SceneSlot = slot;
                s_Objects.RemoveAt(last);
            }
            go.m_SceneSlot = -1;
            RemoveIndex(s_ByName, go.name, go);
            RemoveIndex(s_ByTag, go.tag, go);
            foreach (Component c in go.m_Components)
            {
                List<Component> l;
                if (s_ByType.TryGetValue(c.GetType(), out l)) l.Remove(c);
            }
        }

        static void RebuildIndexes()
        {
            var keep = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (go.m_InScene && !go.m_Destroyed) keep.Add(go);
            s_Objects.Clear(); s_ByName.Clear(); s_ByTag.Clear(); s_ByType.Clear();
            foreach (GameObject go in keep) Register(go);
        }

        // ---- lookups (active scene objects only) ----
        internal static GameObject FindByName(string name)
        {
            if (name == null) return null;
            string[] parts = name.Trim('/').Split('/');
            List<GameObject> l;
            if (!s_ByName.TryGetValue(parts[parts.Length - 1], out l)) return null;
            foreach (GameObject go in l)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                Transform t = go.m_Transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.m_Parent; ok = t != null && t.m_GameObject.name == parts[i]; }
                if (ok && name.StartsWith("/") && t.m_Parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag with no live object gives null here whether or not the tag is defined, unlike
        /// Unity, which throws for a tag that is not defined.
        /// </summary>
        internal static GameObject FindWithTag(string tag)
        {
            List<GameObject> l;
            if (tag == null || !s_ByTag.TryGetValue(tag, out l)) return null;
            foreach (GameObject go in l) if (!go.m_Destroyed && go.activeInHierarchy) return go;
            return null;
        }
        /// <summary>
        /// A tag with no live object gives an empty array here, even when the tag is not defined,
        /// while Unity throws for an undefined tag.
        /// </summary>
        internal static GameObject[] FindAllWithTag(string tag)
        {
            var r = new List<GameObject>();
            List<GameObject> l;
            if (tag != null && s_ByTag.TryGetValue(tag, out l))
                foreach (GameObject go in l) if (!go.m_Destroyed && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }
        internal static Object[] FindObjectsOfType(Type type)
        {
            var r = new List<Object>();
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                foreach (GameObject go in s_Objects) if (!go.m_Destroyed && go.activeInHierarchy) r.Add(go);
            }
            if (type != typeof(GameObject))
            {
                foreach (var kv in s_ByType)
                {
                    if (!type.IsAssignableFrom(kv.Key)) continue;
                    foreach (Component c in kv.Value)
                        if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) r.Add(c);
                }
                if (type.IsSubclassOf(typeof(Component))) r.Sort((a, b) => ((Component)a).m_Order.CompareTo(((Component)b).m_Order));
            }
            Array arr = Array.CreateInstance(type, r.Count);
            for (int i = 0; i < r.Count; i++) arr.SetValue(r[i], i);
            return (Object[])arr;
        }
        internal static GameObject[] AllSceneObjects()
        {
            var r = new List<GameObject>();
            foreach (GameObject go in s_Objects) if (!go.m_Destroyed) r.Add(go);
            r.Sort((a, b) => a.m_Transform.m_Order.CompareTo(b.m_Transform.m_Order));
            return r.ToArray();
        }
        internal static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        internal static IEnumerable<Component> Descendants(GameObject root, bool includeInactive)
        {
            var gos = new List<GameObject>();
            if (includeInactive || root.activeInHierarchy || root.m_IsPrefab) CollectHierarchy(root.m_Transform, gos, !includeInactive && !root.m_IsPrefab);
            foreach (GameObject go in gos)
                foreach (Component c in go.m_Components.ToArray()) yield return c;
        }
        internal static void CollectHierarchy(Transform t, List<GameObject> into, bool activeOnly = false, bool isRoot = false)
        {
            if (activeOnly && !isRoot && !t.m_GameObject.m_ActiveSelf) return;
            into.Add(t.m_GameObject);
            for (int i = 0; i < t.m_Children.Count; i++) CollectHierarchy(t.m_Children[i], into, activeOnly);
        }

        // ---- per-type reflection cache ----
        internal sealed class TypeData
        {
            public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy;
            public bool EngineUpdate, IsMono, Ticks;
            public FieldInfo[] Fields;
            public bool[] Shallow;
            public readonly Dictionary<string, MethodInfo[]> Methods = new Dictionary<string, MethodInfo[]>();
        }
        static readonly Dictionary<Type, TypeData> s_Types = new Dictionary<Type, TypeData>();

        internal static TypeData Data(Type type)
        {
            TypeData d;
            if (s_Types.TryGetValue(type, out d)) return d;
            d = new TypeData();
            s_Types[type] = d;
            d.IsMono = typeof(MonoBehaviour).IsAssignableFrom(type);
            if (d.IsMono)
            {
                d.Awake = Lifecycle(d, type, "Awake"); d.Start = Lifecycle(d, type, "Start"); d.Update = Lifecycle(d, type, "Update");
                d.FixedUpdate = Lifecycle(d, type, "FixedUpdate"); d.LateUpdate = Lifecycle(d, type, "LateUpdate");
                d.OnEnable = Lifecycle(d, type, "OnEnable"); d.OnDisable = Lifecycle(d, type, "OnDisable"); d.OnDestroy = Lifecycle(d, type, "OnDestroy");
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                MethodInfo eu = type.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                d.EngineUpdate = eu != null && eu.DeclaringType != typeof(Component);
            }
            d.Ticks = d.Update != null || d.FixedUpdate != null || d.LateUpdate != null || d.EngineUpdate;
            BuildFields(d, type);
            return d;
        }
        static MethodInfo Lifecycle(TypeData d, Type type, string name)
        {
            foreach (MethodInfo m in Methods(d, type, name)) if (m.GetParameters().Length == 0) return m;
            return null;
        }
        static MethodInfo[] Methods(TypeData d, Type type, string name)
        {
            MethodInfo[] r;
            if (d.Methods.TryGetValue(name, out r)) return r;
            var l = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(kAll))
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition())) l.Add(m);
            d.Methods[name] = r = l.ToArray();
            return r;
        }

        static bool IsStubType(Type t)
        {
            string ns = t.Namespace;
            return ns != null && ns != "ZennoLor" && !ns.StartsWith("HutongGames.PlayMaker.Actions");
        }

        static void BuildFields(TypeData d, Type type)
        {
            var fields = new List<FieldInfo>();
            var shallow = new List<bool>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool stub = IsStubType(t), engineComp = stub && typeof(Component).IsAssignableFrom(t) && !typeof(MonoBehaviour).IsAssignableFrom(t);
                foreach (FieldInfo f in t.GetFields(kAll))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool backing = f.Name.StartsWith("<");
                    bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
                    if (serialized || (engineComp && !f.IsAssembly && !f.IsFamilyOrAssembly) || (stub && backing))
                    {
                        fields.Add(f);
                        shallow.Add(engineComp || (stub && backing));
                    }
                }
            }
            d.Fields = fields.ToArray();
            d.Shallow = shallow.ToArray();
        }

        // ---- components and lifecycle ----
        internal static Component AddComponent(GameObject go, Type type)
        {
            // A null or destroyed GameObject raises InvalidOperationException in this stub, where
            // Unity raises a null or missing reference exception instead.
            if (go == null || go.m_Destroyed) throw new InvalidOperationException("AddComponent on a destroyed GameObject");
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && go.GetComponent(req) == null) AddComponent(go, req);
            Component c = (Component)Activator.CreateInstance(type, true);
            InitSerialized(c, 0);
            Attach(go, c);
            if (Lives(go) && go.activeInHierarchy) Awake(c);
            return c;
        }

        static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            c.m_Order = ++s_Order;
            if (c is Transform nt)
            {
                Transform old = go.m_Transform;
                nt.m_Parent = old.m_Parent; nt.m_LocalPosition = old.m_LocalPosition; nt.m_LocalRotation = old.m_LocalRotation; nt.m_LocalScale = old.m_LocalScale;
                if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = nt;
                nt.m_Children.AddRange(old.m_Children);
                foreach (Transform ch in old.m_Children) ch.m_Parent = nt;
                old.m_Children.Clear();
                go.m_Components[0] = nt;
                go.m_Transform = nt;
                old.m_Destroyed = true;
                if (go.m_InScene) { RemoveType(old); AddType(nt); }
                return;
            }
            go.m_Components.Add(c);
            if (go.m_InScene) AddType(c);
            if (s_Building && go.m_InScene) s_Deferred.Add(c);
        }

        /// <summary>True when the object takes part in the lifecycle now (scene object, not during a deferred build).</summary>
        static bool Lives(GameObject go) { return go.m_InScene && !go.m_Destroyed && !s_Building; }

        static void Awake(Component c)
        {
            if (c.m_Awoken || c.m_Destroyed) return;
            c.m_Awoken = true;
            TypeData d = Data(c.GetType());
            if (d.Ticks) s_Tickers.Add(c);
            if (d.Start != null) s_StartPending.Add(c);
            try { c.EngineAwake(); } catch (Exception e) { Debug.LogException(e); }
            Call(c, d.Awake);
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            if (c.IsEnabledSelf) Enable(c, d);
        }
        static void Enable(Component c, TypeData d)
        {
            try { c.EngineEnable(true); } catch (Exception e) { Debug.LogException(e); }
            Call(c, d.OnEnable);
        }
        static void Disable(Component c, TypeData d)
        {
            try { c.EngineEnable(false); } catch (Exception e) { Debug.LogException(e); }
            Call(c, d.OnDisable);
        }

        internal static void Call(Component c, MethodInfo m, object[] args = null)
        {
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb && m.Name == "Start") StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        internal static void OnEnabledChanged(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (go == null || !b.m_Awoken || !Lives(go) || !go.activeInHierarchy) return;
            if (b.m_Enabled) Enable(b, Data(b.GetType())); else Disable(b, Data(b.GetType()));
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_ActiveSelf == value) return;
            bool was = go.activeInHierarchy;
            go.m_ActiveSelf = value;
            ActiveChanged(go, was);
        }
        internal static void OnParentChanged(Transform t, bool wasActive) { ActiveChanged(t.m_GameObject, wasActive); }

        static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (was == now || !Lives(go)) return;
            var gos = new List<GameObject>();
            CollectHierarchy(go.m_Transform, gos, true, true);
            foreach (GameObject g in gos)
            {
                if (g.m_Destroyed) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    if (now)
                    {
                        if (!g.activeInHierarchy) break;
                        if (!c.m_Awoken) Awake(c);
                        else if (c.IsEnabledSelf) Enable(c, Data(c.GetType()));
                    }
                    else if (c.m_Awoken)
                    {
                        if (c.IsEnabledSelf) Disable(c, Data(c.GetType()));
                        if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
                    }
                }
            }
        }

        /// <summary>Runs Awake/OnEnable for everything created while a scene builder ran.</summary>
        internal static void FinishBuild()
        {
            s_Building = false;
            Component[] list = s_Deferred.ToArray();
            s_Deferred.Clear();
            foreach (Component c in list)
                if (!c.m_Destroyed && c.m_GameObject.m_InScene && c.m_GameObject.activeInHierarchy) Awake(c);
        }

        internal static void RunStarts()
        {
            if (s_StartPending.Count == 0) return;
            Component[] list = s_StartPending.ToArray();
            foreach (Component c in list)
            {
                if (c.m_Destroyed) { s_StartPending.Remove(c); continue; }
                if (!c.IsEnabledSelf || !c.m_GameObject.activeInHierarchy) continue;
                s_StartPending.Remove(c);
                c.m_Started = true;
                Call(c, Data(c.GetType()).Start);
            }
        }

        internal enum Phase { Fixed, Update, Engine, Late }
        internal static void Tick(Phase phase)
        {
            int n = s_Tickers.Count;
            bool prune = false;
            for (int i = 0; i < n; i++)
            {
                Component c = s_Tickers[i];
                if (c.m_Destroyed) { prune = true; continue; }
                if (!c.IsEnabledSelf || !c.m_GameObject.activeInHierarchy) continue;
                TypeData d = Data(c.GetType());
                if (d.IsMono && !c.m_Started && d.Start != null) continue;
                switch (phase)
                {
                    case Phase.Fixed: Call(c, d.FixedUpdate); break;
                    case Phase.Update: Call(c, d.Update); break;
                    case Phase.Late: Call(c, d.LateUpdate); break;
                    case Phase.Engine:
                        if (d.EngineUpdate) { try { c.EngineUpdate(); } catch (Exception e) { Debug.LogException(e); } }
                        break;
                }
            }
            if (prune) s_Tickers.RemoveAll(c => c.m_Destroyed);
        }

        // ---- messages ----
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
        {
            if (go == null || go.m_Destroyed) return;
            bool received = false;
            if (go.activeInHierarchy || !go.m_InScene)
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (c.m_Destroyed || !(c is MonoBehaviour)) continue;
                    if (Deliver(c, name, value, hasValue)) received = true;
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        static bool Deliver(Component c, string name, object value, bool hasValue)
        {
            MethodInfo m = Pick(Methods(Data(c.GetType()), c.GetType(), name), value, hasValue);
            if (m == null) return false;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) args = new[] { Convert(value, ps[0].ParameterType) };
            Call(c, m, args);
            return true;
        }

        internal static object InvokeByName(Component c, string name, object value, bool hasValue)
        {
            MethodInfo m = Pick(Methods(Data(c.GetType()), c.GetType(), name), value, hasValue);
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            try { return m.Invoke(c, ps.Length == 1 ? new[] { Convert(value, ps[0].ParameterType) } : null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        static MethodInfo Pick(MethodInfo[] ms, object value, bool hasValue)
        {
            if (ms.Length == 0) return null;
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in ms)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (zero == null) zero = m; continue; }
                Type pt = ps[0].ParameterType;
                if (hasValue && (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value))) return m;
                if (one == null) one = m;
            }
            if (!hasValue && zero != null) return zero;
            return one ?? zero;
        }

        static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            try
            {
                if (type.IsEnum) return value is string s ? Enum.Parse(type, s, true) : Enum.ToObject(type, value);
                return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception) { return type.IsValueType ? Activator.CreateInstance(type) : null; }
        }

        // ---- Invoke ----
        sealed class Invocation { public MonoBehaviour Owner; public string Name; public float Time; public float Repeat; }
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { Owner = mb, Name = name, Time = UnityEngine.Time.time + Math.Max(0f, time), Repeat = repeat });
        }
        internal static void RunInvokes()
        {
            float now = UnityEngine.Time.time;
            foreach (Invocation inv in s_Invokes.ToArray())
            {
                if (inv.Owner.m_Destroyed) { s_Invokes.Remove(inv); continue; }
                if (now < inv.Time || !s_Invokes.Contains(inv)) continue;
                if (inv.Repeat > 0f) inv.Time += inv.Repeat; else s_Invokes.Remove(inv);
                if (InvokeByNameChecked(inv.Owner, inv.Name) == false) Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Name + " couldn't be called.");
            }
        }
        static bool InvokeByNameChecked(MonoBehaviour mb, string name)
        {
            MethodInfo m = Pick(Methods(Data(mb.GetType()), mb.GetType(), name), null, false);
            if (m == null || m.GetParameters().Length != 0) return false;
            Call(mb, m);
            return true;
        }

        // ---- coroutines ----
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_GameObject != null && owner.m_GameObject.m_InScene && !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine, m_MethodName = methodName };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == (object)owner && !co.m_Done && match(co)) co.m_Done = true;
        }
        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.m_Done) { co.m_Done = true; return; }
            object w = co.m_Routine.Current;
            co.m_Frame = UnityEngine.Time.frameCount;
            if (w is WaitForSeconds ws) co.m_ResumeTime = UnityEngine.Time.time + ws.m_Seconds;
            else if (w is WaitForSecondsRealtime wr) co.m_ResumeTime = UnityEngine.Time.realtimeSinceStartup + wr.m_Seconds;
            else if (w is IEnumerator ie && !(w is Coroutine)) w = StartCoroutine(co.m_Owner, ie, null) ?? (object)null;
            co.m_Wait = w;
        }
        static bool Alive(Coroutine co)
        {
            if (co.m_Done) return false;
            MonoBehaviour o = co.m_Owner;
            if (o.m_Destroyed || (o.m_GameObject.m_InScene && !o.m_GameObject.activeInHierarchy)) { co.m_Done = true; return false; }
            return true;
        }
        internal enum CoPhase { Update, Fixed, EndOfFrame }
        internal static void RunCoroutines(CoPhase phase)
        {
            int n = s_Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = s_Coroutines[i];
                if (!Alive(co)) continue;
                object w = co.m_Wait;
                bool ready;
                if (w is WaitForEndOfFrame) ready = phase == CoPhase.EndOfFrame;
                else if (w is WaitForFixedUpdate) ready = phase == CoPhase.Fixed;
                else if (phase != CoPhase.Update) ready = false;
                else if (w is WaitForSeconds) ready = UnityEngine.Time.time >= co.m_ResumeTime;
                else if (w is WaitForSecondsRealtime) ready = UnityEngine.Time.realtimeSinceStartup >= co.m_ResumeTime;
                else if (w is Coroutine child) ready = child.m_Done;
                else if (w is AsyncOperation op) ready = op.isDone;
                else ready = UnityEngine.Time.frameCount > co.m_Frame;
                if (ready) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- destroy ----
        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            if (t > 0f) { s_DelayedDestroy.Add(new KeyValuePair<Object, float>(obj, UnityEngine.Time.time + t)); return; }
            if (s_InFrame || s_Building) { if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj); return; }
            // With no delay, and called outside a frame and outside a scene build, the object is
            // destroyed inside this call, while Unity always defers Destroy until after the
            // current update loop.
            DestroyNow(obj);
        }

        internal static void FlushDestroys(bool includeDelayed)
        {
            if (includeDelayed && s_DelayedDestroy.Count > 0)
            {
                float now = UnityEngine.Time.time;
                foreach (var kv in s_DelayedDestroy.ToArray())
                    if (kv.Value <= now) { s_DelayedDestroy.Remove(kv); if (!s_DestroyQueue.Contains(kv.Key)) s_DestroyQueue.Add(kv.Key); }
            }
            while (s_DestroyQueue.Count > 0)
            {
                Object o = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go) { DestroyGameObject(go); return; }
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (obj is Component c)
            {
                GameObject g = c.m_GameObject;
                if (c.m_Awoken && g.m_InScene)
                {
                    TypeData d = Data(c.GetType());
                    if (c.IsEnabledSelf && g.activeInHierarchy) Disable(c, d);
                    Call(c, d.OnDestroy);
                }
                try { c.EngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
                RemoveType(c);
                g.m_Components.Remove(c);
                c.m_Destroyed = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            var gos = new List<GameObject>();
            CollectHierarchy(go.m_Transform, gos);
            bool lives = go.m_InScene;
            if (lives && go.activeInHierarchy)
            {
                var active = new List<GameObject>();
                CollectHierarchy(go.m_Transform, active, true, true);
                foreach (GameObject g in active)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c.m_Awoken && !c.m_Destroyed && c.IsEnabledSelf) Disable(c, Data(c.GetType()));
            }
            foreach (GameObject g in gos)
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    if (c.m_Awoken && lives) Call(c, Data(c.GetType()).OnDestroy);
                    try { c.EngineDestroy(); } catch (Exception e) { Debug.LogException(e); }
                }
            Transform t = go.m_Transform;
            if (t.m_Parent != null && !t.m_Parent.m_Destroyed) { t.m_Parent.m_Children.Remove(t); }
            t.m_Parent = null;
            foreach (GameObject g in gos)
            {
                Unregister(g);
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go == null) return;
            // Called on a child, this marks the child's root as kept, unlike Unity, which honours
            // DontDestroyOnLoad only for root objects and warns otherwise.
            go.m_Transform.root.m_GameObject.m_DontDestroy = true;
        }

        // ---- scenes ----
        internal static void RequestLoad(string name, AsyncOperation op)
        {
            s_PendingLoad = name;
            s_PendingOp = op;
            // Outside a frame or a build, the scene is unloaded and rebuilt inside this call,
            // unlike SceneManager.LoadScene in Unity, which completes the load in the next frame.
            if (!s_InFrame && !s_Building) DoPendingLoad();
        }
        internal static void DoPendingLoad()
        {
            while (s_PendingLoad != null)
            {
                string name = s_PendingLoad;
                AsyncOperation op = s_PendingOp;
                s_PendingLoad = null; s_PendingOp = null;
                LoadNow(name);
                if (op != null) op.Complete();
            }
        }
        static void LoadNow(string name)
        {
            Action build;
            if (!s_Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            UnloadAll(false);
            s_ActiveScene = name;
            s_Building = true;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { FinishBuild(); }
            if (!s_InFrame) FlushDestroys(false);
        }

        internal static void UnloadAll(bool includeKept)
        {
            FlushDestroys(false);
            var roots = new List<GameObject>();
            foreach (GameObject go in s_Objects)
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && (includeKept || !go.m_DontDestroy)) roots.Add(go);
            s_BulkUnload = true;
            try { foreach (GameObject go in roots) DestroyGameObject(go); }
            finally { s_BulkUnload = false; }
            RebuildIndexes();
            s_DelayedDestroy.RemoveAll(kv => kv.Key == null);
            s_Invokes.RemoveAll(i => i.Owner.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Owner.m_Destroyed);
            s_StartPending.RemoveAll(c => c.m_Destroyed);
            s_Tickers.RemoveAll(c => c.m_Destroyed);
            Physics2D.Prune();
        }

        internal static void ResetAll()
        {
            UnloadAll(true);
            s_Invokes.Clear(); s_Coroutines.Clear(); s_DelayedDestroy.Clear(); s_DestroyQueue.Clear();
            s_StartPending.Clear(); s_Tickers.Clear(); s_Deferred.Clear();
            s_PendingLoad = null; s_PendingOp = null; s_ActiveScene = ""; s_Building = false; s_InFrame = false;
        }

        // ---- Instantiate ----
        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3 pos, Quaternion rot, bool setPose = false)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null)
            {
                Object o = original.ShallowClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo.m_Transform, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            Transform rt = root.m_Transform, st = srcGo.m_Transform;
            rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            if (parent != null)
            {
                if (worldSpace || setPose) rt.SetParent(parent, true);
                else { rt.m_LocalPosition = st.m_LocalPosition; rt.m_LocalRotation = st.m_LocalRotation; rt.SetParent(parent, false); }
            }
            if (setPose) { rt.position = pos; rt.rotation = rot; }
            if (Lives(root) && root.activeInHierarchy)
            {
                var gos = new List<GameObject>();
                CollectHierarchy(rt, gos, true);
                foreach (GameObject g in gos)
                    foreach (Component c in g.m_Components.ToArray())
                        if (!c.m_Destroyed && g.activeInHierarchy) Awake(c);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject sg = src.m_GameObject;
            var go = new GameObject(sg.name);
            go.tag = sg.tag;
            go.layer = sg.layer;
            go.m_ActiveSelf = sg.m_ActiveSelf;
            go.isStatic = sg.isStatic;
            if (src.GetType() != typeof(Transform)) Attach(go, (Component)Activator.CreateInstance(src.GetType(), true));
            Transform t = go.m_Transform;
            t.m_LocalPosition = src.m_LocalPosition; t.m_LocalRotation = src.m_LocalRotation; t.m_LocalScale = src.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            t.SetDirty();
            map[sg] = go; map[src] = t;
            if (src.GetType() != typeof(Transform)) pairs.Add(new KeyValuePair<Component, Component>(src, t));
            foreach (Component c in sg.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).m_Enabled = b.m_Enabled;
                Attach(go, nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform ch in src.m_Children) CloneTree(ch, t, map, pairs);
            return go;
        }

        /// <summary>As the engine's serializer does for a new script: null serialized strings, arrays, lists and
        /// [Serializable] class fields become "", empty and new instances.</summary>
        static void InitSerialized(object o, int depth)
        {
            TypeData d = Data(o.GetType());
            if (depth > 7 || (o is Component && !d.IsMono)) return;
            for (int i = 0; i < d.Fields.Length; i++)
            {
                FieldInfo f = d.Fields[i];
                Type t = f.FieldType;
                if (d.Shallow[i] || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t)) continue;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (t.IsClass && !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false)
                    && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(t);
                    InitSerialized(v, depth + 1);
                }
                if (v != null) f.SetValue(o, v);
            }
        }

        static readonly object Skip = new object();

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            TypeData d = Data(src.GetType());
            for (int i = 0; i < d.Fields.Length; i++)
            {
                FieldInfo f = d.Fields[i];
                object v = CopyValue(f.GetValue(src), map, d.Shallow[i], depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool shallow, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) { object m; return map.TryGetValue(uo, out m) ? m : uo; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || t.IsValueType) return v;
            if (depth > 7) return Skip;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), map, shallow, depth + 1); if (e != Skip) r.SetValue(e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in src) { object c = CopyValue(e, map, shallow, depth + 1); r.Add(c == Skip ? null : c); }
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType)
            {
                object r;
                try { r = Activator.CreateInstance(t, true); }
                catch (Exception) { r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return shallow ? v : Skip;
        }
    }
}
