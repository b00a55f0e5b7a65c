/*
 * Stores animName as the Character's LastAnimationName on entering the state; it plays nothing
 * itself. Nothing is stored when the object has no Character, and the action never finishes on its
 * own.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character need move and send an event.")]
    public class LogAnimation : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("The name of the animation to log in uni.")]
        [UIHint(UIHint.Animation)]
        public FsmString animName;

        private Character character;

        public override void Reset()
        {
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            character = go.GetComponent<Character>();

            if (character != null)
            {
                // This is the same field that the special-attack action fills with the clip it
                // plays.
                character.LastAnimationName = animName.Value;
            }
        }
    }
}
