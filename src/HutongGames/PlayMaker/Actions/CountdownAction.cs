/*
 * Waits for a random time between minTime and maxTime, drawn once on entering the state, then
 * sends sendEvent. The countdown runs on frame updates. If minTime is above maxTime, the action
 * finishes at once and no event is sent.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Just go to hell.")]
    public class CountdownAction : FsmStateAction
    {
        [HasFloatSlider(0f, 10f)]
        public FsmFloat minTime;

        [HasFloatSlider(0f, 10f)]
        public FsmFloat maxTime;

        [RequiredField]
        public FsmEvent sendEvent;

        private float remainingTime = 0f;

        public override void Reset()
        {
            minTime = 0f;
            maxTime = 0f;
            sendEvent = null;
            remainingTime = 0f;
        }

        public override void OnEnter()
        {
            if (minTime.Value > maxTime.Value)
            {
                Finish();
                return;
            }

            // Both float bounds are inclusive: min 1 and max 3 may give 2.4 seconds, and equal
            // bounds give an exact delay.
            remainingTime = UnityEngine.Random.Range(minTime.Value, maxTime.Value);
        }

        public override void OnUpdate()
        {
            remainingTime -= Time.deltaTime;
            if (remainingTime <= 0f && sendEvent != null)
            {
                Fsm.Event(sendEvent);
            }
        }
    }
}
