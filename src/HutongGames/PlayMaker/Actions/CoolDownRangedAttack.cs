/*
 * While its state is active, advances the cooldown of the target's RangedAttack once per fixed
 * update. Time spent in other states is not counted by this action.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownRangedAttack : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private RangedAttack rangedAttack;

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
            rangedAttack = go.GetComponent<RangedAttack>();
        }

        public override void OnFixedUpdate()
        {
            if (rangedAttack != null)
            {
                // Runs in Unity's fixed-update pass, where Time.deltaTime equals the fixed step,
                // so each call adds, for example, 0.02 s.
                rangedAttack.CoolDown(Time.deltaTime);
            }
        }
    }
}
