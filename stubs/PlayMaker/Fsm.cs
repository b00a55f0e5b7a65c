// Stand-in for PlayMaker's Fsm and FsmState: named states with their actions and transitions (event
// name to state), entered and updated as PlayMaker does; a state whose actions have all finished
// sends FINISHED.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmTransition
    {
        public FsmEvent FsmEvent;
        public string ToState;
    }

    public class FsmState
    {
        public string Name;
        public FsmStateAction[] Actions = new FsmStateAction[0];
        public FsmTransition[] Transitions = new FsmTransition[0];
    }

    public class Fsm
    {
        internal const int UpdateMessage = 0;
        internal const int FixedUpdateMessage = 1;

        public string StartState;
        public FsmState[] States = new FsmState[0];
        public FsmVariables Variables = new FsmVariables();

        PlayMakerFSM owner;
        FsmState activeState;
        // Counts state entries, so that a loop over a state's actions stops when any state (itself
        // included) is entered.
        int entries;

        /// <summary>Set by actions (in their Awake) that need OnFixedUpdate.</summary>
        public bool HandleFixedUpdate { get; set; }

        public string ActiveStateName
        {
            get { return activeState != null ? activeState.Name : ""; }
        }

        /// <summary>The owner unless the field names another object (a field left null is the owner).</summary>
        public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
        {
            if (ownerDefault == null || (object)ownerDefault.GameObject == null) return owner.gameObject;
            return ownerDefault.GameObject;
        }

        public FsmBool GetFsmBool(string name)
        {
            return Variables.GetFsmBool(name);
        }

        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent != null) Event(fsmEvent.Name);
        }

        /// <summary>Follows the active state's transition for the event, if it has one.</summary>
        public void Event(string eventName)
        {
            if (activeState == null) return;
            for (int i = 0; i < activeState.Transitions.Length; i++)
            {
                if (activeState.Transitions[i].FsmEvent.Name == eventName)
                {
                    SwitchState(GetState(activeState.Transitions[i].ToState));
                    return;
                }
            }
        }

        FsmState GetState(string name)
        {
            for (int i = 0; i < States.Length; i++)
            {
                if (States[i].Name == name) return States[i];
            }
            Debug.LogError("Fsm has no state " + name);
            return null;
        }

        internal void Init(PlayMakerFSM owner)
        {
            this.owner = owner;
            for (int s = 0; s < States.Length; s++)
            {
                for (int i = 0; i < States[s].Actions.Length; i++)
                {
                    States[s].Actions[i].Fsm = this;
                    States[s].Actions[i].Awake();
                }
            }
        }

        internal void Start()
        {
            if (StartState != null) SwitchState(GetState(StartState));
        }

        void SwitchState(FsmState state)
        {
            if (state == null) return;
            if (activeState != null)
            {
                for (int i = 0; i < activeState.Actions.Length; i++) activeState.Actions[i].OnExit();
            }
            activeState = state;
            int entry = ++entries;
            for (int i = 0; i < state.Actions.Length; i++) state.Actions[i].Finished = false;
            for (int i = 0; i < state.Actions.Length; i++)
            {
                state.Actions[i].OnEnter();
                if (entries != entry) return;
            }
            CheckFinished(state);
        }

        /// <summary>OnUpdate or OnFixedUpdate to the active state's unfinished actions, until one changes state.</summary>
        internal void Run(int message)
        {
            FsmState state = activeState;
            if (state == null) return;
            int entry = entries;
            for (int i = 0; i < state.Actions.Length; i++)
            {
                if (state.Actions[i].Finished) continue;
                if (message == UpdateMessage) state.Actions[i].OnUpdate();
                else state.Actions[i].OnFixedUpdate();
                if (entries != entry) return;
            }
            CheckFinished(state);
        }

        void CheckFinished(FsmState state)
        {
            for (int i = 0; i < state.Actions.Length; i++)
            {
                if (!state.Actions[i].Finished) return;
            }
            Event("FINISHED");
        }
    }
}
