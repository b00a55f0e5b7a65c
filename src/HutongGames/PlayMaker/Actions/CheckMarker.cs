/*
 * Waits until the SummoningSpell on the target object reports ReachedMarker, then sends
 * summoningEvent and finishes. The flag is read once on entering the state and again on every
 * fixed update until it turns true.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckMarker : FsmStateAction
    {
        [CheckForComponent(typeof(SummoningSpell))]
        [RequiredField]
        public FsmOwnerDefault gameObject;

        public FsmEvent summoningEvent;

        private SummoningSpell summoningSpell;

        public override void Awake()
        {
            // FixedUpdate() will be called from FSM class.
            Fsm.HandleFixedUpdate = true;
        }
        
        public override void Reset()
        {
            gameObject = null;
            summoningEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            // The object must carry a SummoningSpell, because DoCheckMarker uses it without a null
            // test.
            summoningSpell = go.GetComponent<SummoningSpell>();
            DoCheckMarker();
        }

        public override void OnFixedUpdate()
        {
            DoCheckMarker();
        }

        private void DoCheckMarker()
        {
            if (summoningSpell.ReachedMarker)
            {
                Fsm.Event(summoningEvent);
                Finish();
                return;
            }
        }
    }
}
