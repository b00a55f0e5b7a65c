/*
 * Decides, on every fixed update, what the unit in this state does next, and sends one matching
 * event: move backward, melee attack, ranged attack, step backward, move forward or wait for
 * cooldown. The Vision on visionObject and the MeleeAttack or RangedAttack on gameObject report
 * targets and readiness. The root transform's x is compared with the EnvManager background bound,
 * and any target found while x is still below BgBound.xMax sends goBackwardEvent. The first check
 * that sends an event also finishes the action. If no event is sent, the check repeats on the next
 * fixed update.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckFakeHeroTarget : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Root.")]
        public FsmOwnerDefault root;
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;
        [CheckForComponent(typeof(Vision))]
        [RequiredField]
        [Tooltip("Vision.")]
        public FsmOwnerDefault visionObject;
        [Tooltip("Event to send when needs cooldown.")]
        public FsmEvent cooldownEvent;

        [Tooltip("Event to send when needs melee attack.")]
        public FsmEvent meleeAttackEvent;

        [Tooltip("Event to send when needs ranged attack.")]
        public FsmEvent rangedAttackEvent;

        [Tooltip("Event to send when needs going forward.")]
        public FsmEvent goForwardEvent;

        [Tooltip("Event to send when needs going backward.")]
        public FsmEvent goBackwardEvent;

        [Tooltip("Event to send when needs stepping backward.")]
        public FsmEvent stepBackwardEvent;

        /// <summary>
        /// Read from the character object. When it has a MeleeAttack, the RangedAttack is never
        /// consulted in DoCheckTarget.
        /// </summary>
        private MeleeAttack meleeAttack;

        private RangedAttack rangedAttack;
        
        private Vision vision;

        /// <summary>
        /// Static, so the EnvManager found on the first OnEnter is shared by every instance of this
        /// action from then on.
        /// </summary>
        private static EnvManager envManager = null;
        /// <summary>
        /// Transform of the root object, not of the character. Its x is what gets compared with
        /// BgBound.xMax.
        /// </summary>
        private Transform transform;

        public override void Reset()
        {
            root = null;
            gameObject = null;
            visionObject = null;
            cooldownEvent = null;
            meleeAttackEvent = null;
            rangedAttackEvent = null;
            goForwardEvent = null;
            goBackwardEvent = null;
            stepBackwardEvent = null;
        }

        /// <summary>
        /// Caches components for DoCheckTarget but runs no check itself, so the first decision
        /// waits for the first fixed update after the state is entered.
        /// </summary>
        public override void OnEnter()
        {
            transform = Fsm.GetOwnerDefaultTarget(root).GetComponent<Transform>();
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            meleeAttack = go.GetComponent<MeleeAttack>();
            rangedAttack = go.GetComponent<RangedAttack>();

            GameObject visionGo = Fsm.GetOwnerDefaultTarget(visionObject);
            vision = visionGo.GetComponent<Vision>();

            if (envManager == null)
            {
                // Needs an object named GameCore with an EnvManager on the first entry; otherwise
                // GetComponent is called on null and throws.
                envManager = GameObject.Find("GameCore").GetComponent<EnvManager>();
            }


            if (Manager.UserProfileManager != null)
            {
                Manager.UserProfileManager.GetSelectedProfile();
            } 
        }

        public override void Awake()
        {
            // FixedUpdate() will be called from FSM class.
            Fsm.HandleFixedUpdate = true;
        }

        public override void OnFixedUpdate()
        {
            DoCheckTarget();
        }
  


        /// <summary>
        /// Tests run in priority order and each one that applies returns at once, so a later test
        /// runs only when every earlier one fell through.
        /// </summary>
        private void DoCheckTarget()
        {
            // Stays true only while no attack component reports an engaged target. True ends in
            // goForwardEvent and false in cooldownEvent. Example: a melee target with CanAttack
            // false sets it to false, so cooldownEvent is sent.
            bool goForward = true;

            if (vision != null)
            {
                if (vision.HasRightTarget)
                {
                    if (envManager != null)
                    {
                        // A vision target while root x is below xMax, for example x 5 against xMax
                        // 8, sends goBackwardEvent. At x 9 the check falls through to the attack
                        // tests.
                        if (transform.position.x < envManager.BgBound.xMax)
                        {
                            // When the event is unset, the method still returns without finishing,
                            // so the same branch is taken again on the next fixed update.
                            if (goBackwardEvent != null)
                            { 
                                Fsm.Event(goBackwardEvent);
                                Finish();
                            }
                            
                            return;
                        }
                    } 
                }
            }
            if (meleeAttack != null)
            {
                if (meleeAttack.HasTarget)
                {
                    if (envManager != null)
                    {
                        // Uses the same bound test as vision, so a melee target found inside the
                        // bound also retreats instead of attacking.
                        if (transform.position.x < envManager.BgBound.xMax)
                        {
                            if (goBackwardEvent != null)
                            { 
                                Fsm.Event(goBackwardEvent);
                                Finish();
                            }
                            
                            return;
                        }
                    }

                    if (meleeAttack.CanAttack)
                    {
                        if (meleeAttackEvent != null)
                        {
                            Fsm.Event(meleeAttackEvent);
                            Finish();
                        }

                        return;
                    }
                    else
                    {
                        goForward = false;
                    }
                }
            } else if (rangedAttack != null)
            {
                // Reached only when the character has no MeleeAttack, and a ranged unit skips the
                // bound test.
                if (rangedAttack.HasTarget)
                {
                    if (rangedAttack.CanAttack)
                    {
                        if (rangedAttackEvent != null)
                        {
                            Fsm.Event(rangedAttackEvent);
                            Finish();
                        }

                        return;
                    }
                    else if (stepBackwardEvent != null)
                    {
                        // A ranged unit that cannot attack yet steps back when stepBackwardEvent
                        // is set. Only when that event is unset does it fall through to
                        // cooldownEvent.
                        Fsm.Event(stepBackwardEvent);
                        Finish();
                        return;
                    }
                    else
                    {
                        goForward = false;
                    }
                }
            }
  
            if (goForward) {
                if (goForwardEvent != null)
                {
                    Fsm.Event(goForwardEvent);
                    Finish();
                }
            } else if (cooldownEvent != null)
            {
                Fsm.Event(cooldownEvent);
                Finish();
            }
        }
    }
}
