// Stand-in for UnityEngine.GameObject (not the real engine): names, tags, layers, active state, the component
// list, messages and the indexed scene lookups (Find, FindGameObjectWithTag...).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsPrefab;       // created inside Host.PrefabScope (or cloned from a prefab in one)
        internal bool m_InScene;        // registered in the scene indexes
        internal bool m_DontDestroy;
        internal int m_ColliderCount;
        internal int m_SceneSlot = -1;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) { Engine.InitGameObject(this, name); }

        public override string name
        {
            get { return base.name; }
            set { string old = base.name; base.name = value; if (m_InScene && old != base.name) Engine.Reindex(this, old, null); }
        }
        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag
        {
            get { return m_Tag; }
            // Any non-empty tag is accepted here, and null or empty becomes Untagged; Unity
            // instead reports an error for a tag that is not in the project's tag list.
            set { string old = m_Tag; m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; if (m_InScene && old != m_Tag) Engine.Reindex(this, null, old); }
        }
        /// <summary>
        /// Any integer is stored as the layer in this stub; Unity rejects values outside 0 to 31.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        public bool isStatic { get; set; }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(false, false, false).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> l = Collect<T>(true, includeInactive, true);
            return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return Collect<T>(true, false, false).ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(true, includeInactive, false).ToArray(); }

        /// <summary>
        /// This stub walks every ancestor, inactive ones included, whereas Unity's parameterless
        /// GetComponentInParent returns components only from active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null && !(c is Object o && o == null)) return c;
            }
            return default(T);
        }

        List<T> Collect<T>(bool children, bool includeInactive, bool firstOnly)
        {
            var list = new List<T>();
            IEnumerable<Component> src = children ? Engine.Descendants(this, includeInactive) : m_Components;
            foreach (Component c in src)
            {
                if (c.m_Destroyed || !(c is T)) continue;
                list.Add((T)(object)c);
                if (firstOnly) break;
            }
            return list;
        }

        public void SendMessage(string methodName) { Engine.SendMessage(this, methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Engine.SendMessage(this, methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Engine.SendMessage(this, methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Engine.SendMessage(this, methodName, value, true, options); }

        public static GameObject Find(string name) { return Engine.FindByName(name); }
        public static GameObject FindGameObjectWithTag(string tag) { return Engine.FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.FindAllWithTag(tag); }
    }
}
