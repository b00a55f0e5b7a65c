/*
 * On entering the state, reads the Unit's IsVisible flag once and sends visibleEvent or
 * invisibleEvent to match. The action never finishes on its own. It sends nothing when the target
 * object or its Unit is missing, or when the matching event is unset.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CheckUnitVisibility : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Unit))]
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
            if (go != null)
            {
                Unit unit = go.GetComponent<Unit>();
                if (unit != null)
                {
                    // Only the Unit's own flag decides the result; no Renderer is looked at here.
                    if (unit.IsVisible)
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
}
