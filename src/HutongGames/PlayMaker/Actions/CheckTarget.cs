/*
 * Chooses the unit's next action from its ability components and sends one event: healing, mighty,
 * power, melee or ranged attack, a cooldown wait, or no targets. Components are looked up on
 * entry. The choice is made on entry and again on every fixed update until an event is sent and
 * the action finishes. In networked modes only the host makes the choice: other clients finish on
 * entry, and the host's first check waits for a fixed update.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory(ActionCategory.GameLogic)]
    [Tooltip("Check if a character can attack and send an event.")]
    public class CheckTarget : FsmStateAction
    {
        [RequiredField]
        [CheckForComponent(typeof(Character))]
        [Tooltip("Character to check.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("Event to send when no targets.")]
        public FsmEvent noTargetsEvent;

        [Tooltip("Event to send when needs cooldown.")]
        public FsmEvent cooldownEvent;

		[Tooltip("Event to send when needs healing.")]
		public FsmEvent healingEvent;

		[Tooltip("Event to send when needs melee attack.")]
        public FsmEvent meleeAttackEvent;
		
		[Tooltip("Event to send when needs mighty attack.")]
		public FsmEvent mightyAttackEvent;

		[Tooltip("Event to send when needs power attack.")]
		public FsmEvent powerAttackEvent;

        [Tooltip("Event to send when needs ranged attack.")]
        public FsmEvent rangedAttackEvent;

		/// <summary>
		/// Any of these ability fields is null when the object lacks that component, and
		/// DoCheckTarget skips the test for a missing one.
		/// </summary>
		private HealingSpell healingSpell;

        private MeleeAttack meleeAttack;

		private MightyAttack mightyAttack;

		private PowerAttack powerAttack;

        private RangedAttack rangedAttack;

        private IdleAction idleAction;

        public override void Reset()
        {
            gameObject = null;
            noTargetsEvent = null;
            cooldownEvent = null;
            meleeAttackEvent = null;
			mightyAttackEvent = null;
			powerAttackEvent = null;
            rangedAttackEvent = null;
        }

        public override void OnEnter()
        {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            healingSpell = go.GetComponent<HealingSpell>();
            meleeAttack = go.GetComponent<MeleeAttack>();
            mightyAttack = go.GetComponent<MightyAttack>();
            powerAttack = go.GetComponent<PowerAttack>();
            rangedAttack = go.GetComponent<RangedAttack>();
            idleAction = go.GetComponent<IdleAction>();

            // Local play, FakePVP, or no profile manager at all means the check runs at once. Any
            // other mode goes through the host test below.
            if (Manager.UserProfileManager == null 
                || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.Local
                || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP) {
                DoCheckTarget();
            }
            else
            {
                // The host neither checks nor finishes here, so its first decision comes from
                // OnFixedUpdate.
                if (!Manager.PhotonNetworkManager.IsHost())
                {
                    Finish();
                }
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

        private void DoCheckTarget()
        { 
            // Set to false by any ability that has a target but is not ready, and by an IdleAction
            // with a target. At the end it picks between noTargetsEvent and cooldownEvent.
            bool noTargets = true;

            // Healing has top priority. It fires only when there is a target, the spell needs to
            // be used, and CanAttack is true.
            if (healingSpell != null)
            {
                if (healingSpell.HasTarget)
                { 
                    if (healingSpell.NeedToUse)
                    {
                        if (healingSpell.CanAttack)
                        {
                            Fsm.Event(healingEvent);
                            Finish();
                            return;
                        }
                        else
                        {
                            noTargets = false;
                        }
                    }
                    else if (healingSpell.IsBeingWatched)
                    {
                        // IsBeingWatched keeps the unit waiting instead of reporting no targets,
                        // whether or not the spell has a target.
                        noTargets = false;
                    }
                }
                else if (healingSpell.IsBeingWatched)
                {
                    noTargets = false;
                }
            }

            if (mightyAttack != null)
            {
				if (mightyAttack.HasTarget)
				{ 
					// When CheckAirUnit is true or NeedToUse is false, the mighty target still
					// counts as engaged, so noTargets turns false.
					if (!mightyAttack.CheckAirUnit && mightyAttack.NeedToUse)
					{
						Fsm.Event(mightyAttackEvent);
						Finish();
						return;
					}
				    else
				    {
				        noTargets = false;
				    }
				}
            }

			if (powerAttack != null)
			{
				if (powerAttack.HasTarget)
				{ 
					// Power attack has no cooldown branch. When it is not needed, the flag is left
					// as it is and the checks go on.
					if (powerAttack.NeedToUse)
					{
						Fsm.Event(powerAttackEvent);
						Finish();
						return;
					}
				}
			}

            // Melee takes precedence over ranged; the ranged component is read only when there is
            // no MeleeAttack.
            if (meleeAttack != null)
            {
                if (meleeAttack.HasTarget)
                {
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
                        noTargets = false;
                    }
                }
            } else if (rangedAttack != null)
            {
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
                    else
                    {
                        noTargets = false;
                    }
                }
            }

            // An IdleAction target on its own is enough to send cooldownEvent rather than
            // noTargetsEvent.
            if (idleAction != null)
            {
                if (idleAction.HasTarget)
                {
                    noTargets = false;
                }
            }
  
            // With the chosen event unset, nothing is sent and the action stays active, so the
            // same result is evaluated again on the next fixed update.
            if (noTargets) {
                if (noTargetsEvent != null)
                {
                    Fsm.Event(noTargetsEvent);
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
