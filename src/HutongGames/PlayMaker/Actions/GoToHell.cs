/*
 * Calls GoToHell on the target's Unit once when the state is entered. The action never finishes by
 * itself, and the Unit must be present because the lookup result is used without a null test.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Just go to hell.")]
    public class GoToHell : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Unit))]
        [Tooltip("Character going to hell.")]
        public FsmOwnerDefault gameObject;

        public override void Reset()
        {
            gameObject = null;
        }
        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            Unit unit = go.GetComponent<Unit>();
            unit.GoToHell();
        }
    }
}
