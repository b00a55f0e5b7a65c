/*
 * While its state is active, advances the cooldown of the target's HealingSpell once per fixed
 * update. It never sends an event or finishes.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip(" on a Game Object.")]
    public class CoolDownHealingSpell : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private HealingSpell healingSpell;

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
            healingSpell = go.GetComponent<HealingSpell>();
        }

        public override void OnFixedUpdate()
        {
            if (healingSpell != null)
            {
                // The FSM calls this during Unity's fixed-update pass, where Time.deltaTime
                // reports the fixed step, so each call advances the cooldown by, for example, 0.02
                // s.
                healingSpell.CoolDown(Time.deltaTime);
            }
        }
    }
}
