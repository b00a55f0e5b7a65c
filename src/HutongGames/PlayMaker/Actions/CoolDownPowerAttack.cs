/*
 * While its state is active, advances the cooldown of the target's PowerAttack once per fixed
 * update. It never sends an event or finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownPowerAttack : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;

		private PowerAttack powerAttack;

        public override void Awake()
        {
            // FixedUpdate() will be called from FSM class.
            Fsm.HandleFixedUpdate = true;
        }
        
        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			powerAttack = go.GetComponent<PowerAttack>();
        }

        public override void OnFixedUpdate()
        {
			// A missing PowerAttack makes every call do nothing. Otherwise each fixed step, for
			// example 0.02 s, is added.
			if (powerAttack != null)
            {
				powerAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
