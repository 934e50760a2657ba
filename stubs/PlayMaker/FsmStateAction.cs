// Replacement for PlayMaker (not the real library): the action base class, the Fsm an action talks to, and a small FSM
// component that runs its one state's actions: OnEnter for each when it starts (or is enabled again), then OnUpdate each
// frame for those not finished. Events the actions send are logged and recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; internal set; }
        public bool Finished { get; internal set; }

        public virtual void Reset() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }
        public virtual string ErrorCheck() { return string.Empty; }

        /// <summary>
        /// Stops this action's OnUpdate calls until the state is entered again.
        /// </summary>
        public void Finish() { Finished = true; }

        public static T FindObjectOfType<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    }

    public class Fsm
    {
        public string Name { get; private set; }
        public PlayMakerFSM FsmComponent { get; private set; }
        public GameObject GameObject { get { return FsmComponent == null ? null : FsmComponent.gameObject; } }

        public Fsm(PlayMakerFSM owner, string name)
        {
            FsmComponent = owner;
            Name = name;
        }

        /// <summary>
        /// Sends an event (a null event is ignored): logged.
        /// </summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name)) return;
            Debug.Log("FSM " + (GameObject == null ? "" : GameObject.name) + "/" + Name + ": event " + fsmEvent.Name);
        }
    }
}

/// <summary>
/// The FSM component: one state holding m_Actions. m_Loop re-enters the state the frame after every action has finished.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    public string FsmName = "FSM";
    public List<HutongGames.PlayMaker.FsmStateAction> m_Actions = new List<HutongGames.PlayMaker.FsmStateAction>();
    public bool m_Loop;

    HutongGames.PlayMaker.Fsm m_Fsm;
    bool m_Started;
    bool m_Active;

    public HutongGames.PlayMaker.Fsm Fsm
    {
        get
        {
            if (m_Fsm == null) m_Fsm = new HutongGames.PlayMaker.Fsm(this, FsmName);
            return m_Fsm;
        }
    }

    /// <summary>
    /// True while the state runs (entered and not every action finished).
    /// </summary>
    public bool Active { get { return m_Active; } }

    void Start()
    {
        m_Started = true;
        Enter();
    }

    void OnEnable()
    {
        if (m_Started && !m_Active) Enter();
    }

    void OnDisable()
    {
        Exit();
    }

    void Update()
    {
        if (!m_Active)
        {
            if (m_Loop && m_Started) Enter();
            return;
        }
        bool allFinished = true;
        foreach (HutongGames.PlayMaker.FsmStateAction a in m_Actions.ToArray())
        {
            if (!m_Active) return;
            if (a == null || a.Finished) continue;
            a.OnUpdate();
            allFinished &= a.Finished;
        }
        if (allFinished) Exit();
    }

    /// <summary>
    /// Leaves the state and enters it again.
    /// </summary>
    public void Restart()
    {
        Exit();
        Enter();
    }

    void Enter()
    {
        m_Active = true;
        foreach (HutongGames.PlayMaker.FsmStateAction a in m_Actions)
        {
            if (a == null) continue;
            a.Fsm = Fsm;
            a.Finished = false;
        }
        foreach (HutongGames.PlayMaker.FsmStateAction a in m_Actions.ToArray())
        {
            if (!m_Active) return;
            if (a != null) a.OnEnter();
        }
        // A state whose actions all finished in OnEnter is done at once.
        if (m_Actions.TrueForAll(a => a == null || a.Finished)) Exit();
    }

    void Exit()
    {
        if (!m_Active) return;
        m_Active = false;
        foreach (HutongGames.PlayMaker.FsmStateAction a in m_Actions)
        {
            if (a != null) a.OnExit();
        }
    }
}
