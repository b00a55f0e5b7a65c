/*
 * Plays the special-attack clip chosen by the object's SpecialAttackPool on its legacy Animation
 * component and reports when the clip ends. On entry, pendingSpecialAttack picks the clip. The
 * clip is played with every other clip stopped and recorded as the Character's last animation
 * name. Each frame afterwards, the clip's time is checked. Once the time passes the clip's length,
 * the pending attack is reset to 0 and SPECIAL_ATTACK_FINISHED is sent.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Plays an Sprite Animation on a Game Object.")]
    public class DoSpecialAttack : FsmStateAction
    {
		private const string FINISH_EVENT = "SPECIAL_ATTACK_FINISHED";

        private const string ANIMATION_NAME_PREFIX = "SP";
		
        [TooltipAttribute("Game Object to play the animation on.")]
        [RequiredField]
        [CheckForComponent(typeof(SpecialAttackPool))]
        [CheckForComponent(typeof(UnityEngine.Animation))]
        public FsmOwnerDefault gameObject;

		private SpecialAttackPool specialAttackPool;
		
        /// <summary>
        /// State of the clip chosen on entry. It stays null when any lookup fails, and then
        /// OnUpdate does nothing.
        /// </summary>
        private AnimationState anim;
  

        public override void Reset()
        { 
            gameObject = null;
            specialAttackPool = null;
        }

        public override void OnEnter()
        {
            DoPlayAnimation();
        }
		
        private void DoPlayAnimation()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go == null)
            {
                Finish();
                return;
            }

            UnityEngine.Animation animation = go.GetComponent<UnityEngine.Animation>();

            if (animation == null)
            {
                LogWarning("Missing animation component!");
                Finish();
                return;
            }

            specialAttackPool = go.GetComponent<SpecialAttackPool>();

            if (specialAttackPool == null)
            {
                LogWarning("Missing special attack pool!");
                Finish();
                return;
            }

            // The clip name is SP followed by the pending number padded to at least two digits: 3
            // gives SP03 and 12 gives SP12. The indexer gives null when no clip has that name.
            this.anim = go.GetComponent<UnityEngine.Animation>()[ANIMATION_NAME_PREFIX + specialAttackPool.pendingSpecialAttack.ToString("00")];

            if (this.anim == null)
            {
                LogWarning("Missing animation");
                Finish();
                return;
            }

            go.GetComponent<UnityEngine.Animation>().Play(this.anim.name, PlayMode.StopAll);
            Character character = go.GetComponent<Character>();

            if (character != null)
            {
                character.LastAnimationName = this.anim.name;
            }
        }
		
        public override void OnUpdate()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);

            if (go == null || anim == null)
            {
                return;
            }

            // Only a clip whose wrap mode is ClampForever can end the action; with any other wrap
            // mode this test never passes.
            if (anim.wrapMode == WrapMode.ClampForever && anim.time > anim.length)
            {
                // The pool is cleared before the event is sent, so it already holds 0 when the
                // finished event is handled.
                specialAttackPool.pendingSpecialAttack = 0;
                
                Fsm.Event(FINISH_EVENT);
            }
        }
    }
}
