// Stand-in for the engine's Animator (not the real engine): parameters, speed and a current state chosen each frame
// by the host's controller function (RuntimeAnimatorController.Next); StateMachineBehaviours attached to a state get
// OnStateEnter/OnStateUpdate/OnStateExit. Clip info is named after the state, with the controller's clip lengths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        /// <summary>(animator, current state) -> state for this frame.</summary>
        public Func<Animator, string, string> Next;
        public string DefaultState = "Idle";
        public Dictionary<string, List<StateMachineBehaviour>> Behaviours = new Dictionary<string, List<StateMachineBehaviour>>();
        public Dictionary<string, float> ClipLengths = new Dictionary<string, float>();
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// This stub's length is settable and defaults to one second, while Unity's is read-only
        /// and comes from the clip's data.
        /// </summary>
        public float length { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_Time, m_Length, m_Speed;
        public bool IsName(string name) { return name == m_Name || name == "Base." + m_Name || name == "Base Layer." + m_Name; }
        public float normalizedTime { get { return m_Length > 0f ? m_Time / m_Length : 0f; } }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        string m_State;
        float m_StateTime;
        readonly Dictionary<string, AnimationClip> m_Clips = new Dictionary<string, AnimationClip>();

        /// <summary>
        /// This stub accepts and stores any name, while Unity warns about and ignores a parameter
        /// the controller does not define.
        /// </summary>
        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

        public string CurrentState { get { return m_State ?? (runtimeAnimatorController != null ? runtimeAnimatorController.DefaultState : ""); } }
        /// <summary>
        /// This stub always returns false because its state changes are instant, while Unity
        /// returns true during a transition's blend.
        /// </summary>
        public bool IsInTransition(int layerIndex) { return false; }

        float Length(string state)
        {
            float l;
            return runtimeAnimatorController != null && state != null && runtimeAnimatorController.ClipLengths.TryGetValue(state, out l) ? l : 1f;
        }
        AnimatorStateInfo Info(string state)
        {
            return new AnimatorStateInfo { m_Name = state ?? "", m_Time = m_StateTime, m_Length = Length(state), m_Speed = speed };
        }
        /// <summary>
        /// This stub ignores the layer index, while Unity reads the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(CurrentState); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string s = CurrentState;
            if (string.IsNullOrEmpty(s)) return new AnimatorClipInfo[0];
            AnimationClip clip;
            if (!m_Clips.TryGetValue(s, out clip)) m_Clips[s] = clip = new AnimationClip { name = s, length = Length(s) };
            return new[] { new AnimatorClipInfo { clip = clip } };
        }

        List<StateMachineBehaviour> Behaviours(string state)
        {
            List<StateMachineBehaviour> l;
            return runtimeAnimatorController != null && state != null && runtimeAnimatorController.Behaviours != null
                && runtimeAnimatorController.Behaviours.TryGetValue(state, out l) ? l : null;
        }
        void ChangeState(string next)
        {
            string prev = m_State;
            if (prev == next) return;
            if (prev != null) foreach (StateMachineBehaviour b in Behaviours(prev) ?? new List<StateMachineBehaviour>()) { b.OnStateExit(this, Info(prev), 0); if (m_Destroyed) return; }
            m_State = next;
            m_StateTime = 0f;
            foreach (StateMachineBehaviour b in Behaviours(next) ?? new List<StateMachineBehaviour>()) { b.OnStateEnter(this, Info(next), 0); if (m_Destroyed) return; }
        }

        protected internal override void EngineUpdate()
        {
            RuntimeAnimatorController rc = runtimeAnimatorController;
            if (rc == null) return;
            if (m_State == null) ChangeState(rc.DefaultState);
            string next = rc.Next != null ? rc.Next(this, m_State) : m_State;
            if (!string.IsNullOrEmpty(next) && next != m_State) ChangeState(next);
            if (m_Destroyed) return;
            m_StateTime += Time.deltaTime * speed;
            List<StateMachineBehaviour> bs = Behaviours(m_State);
            if (bs != null) foreach (StateMachineBehaviour b in bs.ToArray()) { b.OnStateUpdate(this, Info(m_State), 0); if (m_Destroyed || !m_GameObject.activeInHierarchy) return; }
        }
    }
}
