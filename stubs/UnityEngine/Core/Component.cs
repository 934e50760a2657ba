// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (not the real engine): forwarding
// accessors, enabled state, Invoke and coroutines (run by the Engine scheduler).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;        // Awake has run (lifecycle started)
        internal bool m_Started;
        internal int m_Order;          // creation order, for the update lists

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }
        public override string name { get { return m_GameObject == null ? base.name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

        /// <summary>Engine components with per-frame work override this (called each frame after Update while enabled and active).</summary>
        protected internal virtual void EngineUpdate() { }
        /// <summary>Called when the component starts life in the scene, before MonoBehaviour Awake.</summary>
        protected internal virtual void EngineAwake() { }
        /// <summary>Called when the component is destroyed.</summary>
        protected internal virtual void EngineDestroy() { }
        /// <summary>Called when the component becomes enabled and active / disabled or inactive (colliders, bodies).</summary>
        protected internal virtual void EngineEnable(bool enabled) { }
        internal virtual bool IsEnabledSelf { get { return true; } }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Engine.OnEnabledChanged(this); }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && m_Awoken; } }
        internal override bool IsEnabledSelf { get { return m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator e = Engine.InvokeByName(this, methodName, value, value != null) as IEnumerator;
            if (e == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, e, methodName);
        }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.m_MethodName == methodName); }
    }
}
