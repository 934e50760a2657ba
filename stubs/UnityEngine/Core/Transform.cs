// Stand-in for UnityEngine.Transform (not the real engine): parent/child hierarchy with local position,
// rotation and scale, and cached world values (recomputed lazily when a transform or an ancestor changes).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        bool m_Dirty = true;
        Vector3 m_WorldPosition;
        Quaternion m_WorldRotation;
        Vector3 m_LossyScale;

        public bool hasChanged { get; set; }

        internal void SetDirty()
        {
            hasChanged = true;
            if (m_Dirty) return;
            m_Dirty = true;
            if (m_GameObject != null && m_GameObject.m_ColliderCount > 0) Physics2D.OnTransformChanged(m_GameObject);
            for (int i = 0; i < m_Children.Count; i++) m_Children[i].SetDirty();
        }

        void UpdateWorld()
        {
            if (!m_Dirty) return;
            if (m_Parent == null)
            {
                m_WorldPosition = m_LocalPosition; m_WorldRotation = m_LocalRotation; m_LossyScale = m_LocalScale;
            }
            else
            {
                m_Parent.UpdateWorld();
                Vector3 ps = m_Parent.m_LossyScale;
                m_WorldRotation = m_Parent.m_WorldRotation * m_LocalRotation;
                // This stub builds lossy scale as the per-axis product of the local scales up the
                // chain and ignores rotation. Unity derives lossy scale from the world matrix, so
                // the two give different values once an ancestor is rotated and scaled unevenly on
                // its axes.
                m_LossyScale = new Vector3(ps.x * m_LocalScale.x, ps.y * m_LocalScale.y, ps.z * m_LocalScale.z);
                m_WorldPosition = m_Parent.m_WorldPosition + m_Parent.m_WorldRotation * new Vector3(ps.x * m_LocalPosition.x, ps.y * m_LocalPosition.y, ps.z * m_LocalPosition.z);
            }
            m_Dirty = false;
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; SetDirty(); } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; SetDirty(); } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; SetDirty(); } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value.x, value.y, value.z); } }

        public Vector3 position
        {
            get { UpdateWorld(); return m_WorldPosition; }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { UpdateWorld(); return m_WorldRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value.x, value.y, value.z); } }
        public Vector3 lossyScale { get { UpdateWorld(); return m_LossyScale; } }

        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            UpdateWorld();
            // The point is scaled by that per-axis lossy scale and then rotated. Unity applies the
            // full local-to-world matrix instead, so nested transforms that are both rotated and
            // scaled unevenly map points differently here.
            return m_WorldPosition + m_WorldRotation * new Vector3(m_LossyScale.x * p.x, m_LossyScale.y * p.y, m_LossyScale.z * p.z);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            UpdateWorld();
            Vector3 d = Quaternion.Inverse(m_WorldRotation) * (p - m_WorldPosition);
            return new Vector3(Div(d.x, m_LossyScale.x), Div(d.y, m_LossyScale.y), Div(d.z, m_LossyScale.z));
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this || p == m_Parent) { if (p == m_Parent && p != null) { } return; }
            bool wasActive = m_GameObject.activeInHierarchy;
            Vector3 wp = position; Quaternion wr = rotation; Vector3 ws = lossyScale;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            m_Dirty = false;
            SetDirty();
            if (worldPositionStays)
            {
                if (p == null) { m_LocalPosition = wp; m_LocalRotation = wr; m_LocalScale = ws; }
                else
                {
                    m_LocalPosition = p.InverseTransformPoint(wp);
                    m_LocalRotation = Quaternion.Inverse(p.rotation) * wr;
                    Vector3 ps = p.lossyScale;
                    m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
                }
                m_Dirty = false;
                SetDirty();
            }
            Engine.OnParentChanged(this, wasActive);
        }

        public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public Transform Find(string n)
        {
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in cur.m_Children) if (c.m_GameObject.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }
    }
}
