/*
 * While its state is active, advances the cooldown of the target's MightyAttack once per fixed
 * update. It sends no event and never finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownMightyAttack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private MightyAttack mightyAttack;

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
			mightyAttack = go.GetComponent<MightyAttack>();
        }

        public override void OnFixedUpdate()
        {
			if (mightyAttack != null)
            {
				// Runs in Unity's fixed-update pass, where Time.deltaTime reports the fixed step,
				// for example 0.02 s per call.
				mightyAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
