/*
 * On entering the state, sends visibleEvent when the target's Renderer is enabled and
 * invisibleEvent when it is disabled. The flag is read once and the action never finishes on its
 * own. Nothing is sent when the object or its Renderer is missing.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CheckVisibility : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Event to send when visible.")]
        public FsmEvent visibleEvent;

        [Tooltip("Event to send when invisible.")]
        public FsmEvent invisibleEvent;
        
        public override void Reset()
        {
            gameObject = null;
            visibleEvent = null;
            invisibleEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            if (go != null && go.GetComponent<Renderer>() != null)
            {
                // Only Renderer.enabled decides the result, so an enabled renderer outside the
                // camera's view still counts as visible.
                if (go.GetComponent<Renderer>().enabled)
                {
                    if (visibleEvent != null)
                    {
                        Fsm.Event(visibleEvent);
                    }
                }
                else
                {
                    if (invisibleEvent != null)
                    {
                        Fsm.Event(invisibleEvent);
                    }
                }
            }
        }
    }
}
