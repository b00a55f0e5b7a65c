/*
 * Calls Knockback on the target's Character once when the state is entered. The component must be
 * present, because the lookup result is used without a null test. The action never finishes on its
 * own.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Accumulate combo of melee attack.")]
    public class Knockback : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to cool down.")]
        public FsmOwnerDefault gameObject;

        private Character character = null;
        
        public override void Reset()
        {
            gameObject = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            character = go.GetComponent<Character>();
            
            character.Knockback();
        }

        public override void Awake()
        {
            // FixedUpdate() will be called from FSM class.
            Fsm.HandleFixedUpdate = true;
        }

        private void BoundInMap()
        {
        }
        
        public override void OnFixedUpdate()
        {
        }
    }
}
