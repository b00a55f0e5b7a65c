/*
 * While its state is active, advances the cooldown of the target's MeleeAttack once per fixed
 * update. Time spent in other states is not counted by this action.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownMeleeAttack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private MeleeAttack meleeAttack;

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
            meleeAttack = go.GetComponent<MeleeAttack>();
        }

        public override void OnFixedUpdate()
        {
            if (meleeAttack != null)
            {
                // Runs in Unity's fixed-update pass, where Time.deltaTime equals the fixed step.
                // Ten calls at 0.02 s add up to 0.2 s of cooldown.
                meleeAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
