// Stand-in for PlayMaker's FsmStateAction: the base of a state's actions, called by its Fsm.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
        public Fsm Fsm { get; set; }

        /// <summary>A finished action gets no more updates until its state is entered again.</summary>
        public bool Finished { get; set; }

        public virtual void Reset()
        {
        }

        public virtual void Awake()
        {
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnFixedUpdate()
        {
        }

        public virtual void OnExit()
        {
        }

        public void Finish()
        {
            Finished = true;
        }

        public void LogWarning(string text)
        {
            Debug.LogWarning(GetType().Name + ": " + text);
        }
    }
}
