/*
 * Fires the configured event as soon as the state is entered, and does nothing when no event is
 * set.
 */
namespace HutongGames.PlayMaker.Actions {
    using UnityEngine;

    [ActionCategory(ActionCategory.Math)]
    [Tooltip("Control a character.")]
    public class InitGame : FsmStateAction {

        #region variables

        public FsmEvent sendEvent;

        #endregion

        public override void Reset() {
            sendEvent = null;
        }

        public override void OnEnter() {

            // With no event set, the state stays active because nothing moves the state machine
            // on.
            if (sendEvent != null) {
                Fsm.Event(sendEvent);
            }
        }
    }

}
