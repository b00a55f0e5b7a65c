/*
 * Sends sendEvent and finishes once the character's need to move matches yesOrNo. The check runs
 * on entry and then every frame.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character need move and send an event.")]
    public class CheckNeedMove : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Need or not?")]
        public FsmBool yesOrNo;

        [Tooltip("Event to send.")]
        public FsmEvent sendEvent;

        private Character character;

        public override void Reset()
        {
            gameObject = null;
            yesOrNo = null;
            sendEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            character = go.GetComponent<Character>();
            DoCheckNeedMove();
        }

        public override void OnUpdate()
        {
            DoCheckNeedMove();
        }

        private void DoCheckNeedMove()
        {
            if (character != null)
            {
                // Fires when "MoveDirection is None" differs from yesOrNo. With yesOrNo true it
                // waits for any direction, and with false it waits for None. Example: yesOrNo true
                // and direction Right gives false != true, so the event fires.
                if ((character.MoveDirection == Character.Direction.None) != yesOrNo.Value)
                {
                    // The character needs a legacy Animation component. A playing Knockdown clip
                    // only holds back the move-needed case (yesOrNo true), never the stop case.
                    if (! character.GetComponent<Animation>().IsPlaying("Knockdown") || ! yesOrNo.Value)
                    {
						Fsm.Event(sendEvent);
						Finish();
                    }
                }
            }
        }
    }
}
