/*
 * Connects the on-screen movement and skill buttons to the summoned hero while the state is
 * active. OnEnter loads one cooldown per special skill from the hero's definitions and links the
 * buttons back to this action. OnFixedUpdate counts the cooldowns down and refreshes button
 * availability through ValidToStartSPAttack, which PressedSkillButton also checks before
 * StartSPAttack runs. In PVP, skill use and client-side movement are also sent over Photon. The
 * host starts its skill after sending, and the client starts it before sending. OnExit clears the
 * timers and unlinks and disables every skill button.
 */
namespace HutongGames.PlayMaker.Actions {
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;

	[ActionCategory(ActionCategory.Math)]
	[Tooltip("Control a character.")]
	public class HeroControl : FsmStateAction
	{

		#region variables
		[RequiredField]
		[CheckForComponent(typeof(UnitManager))]
        [Tooltip("Character to control.")]
        public FsmOwnerDefault gameObject;

        [Tooltip("MP Button")]
        public FsmOwnerDefault mpButtonObject;

        /// <summary>
        /// Replaced in OnEnter by the state machine's "freezeSkill" variable, so all skills can be
        /// blocked from outside this action.
        /// </summary>
        public FsmBool freezeSkill = false;

        private UnitManager unitManager;
        private EnvManager envManager;
        private Hero hero;

        /// <summary>
        /// One entry per hero special skill, indexed like hero.SpDef and SkillButton.spIndex; a
        /// value of 0 means the skill is ready.
        /// </summary>
        private List<float> spCoolDownTimer;
        private UserProfileManager userProfileMgr;
        private UserProfile userProfile;

        /// <summary>
        /// Stops a PVP client from starting a skill while it is true.
        /// </summary>
        private bool waitingResponse = false;

        private SkillButton[] skillButtons;
        private HeroControlButton[] heroControlButtons;

        private Character.Direction heroDirection;
        private MPButton mpButton;
        #endregion



        public List<float> SpCoolDownTimer {
            get { return spCoolDownTimer; }
            set { spCoolDownTimer = value; }
        }

		public override void Awake()
		{
            
			// Needed so OnFixedUpdate is called, because the cooldown countdown runs there.
			Fsm.HandleFixedUpdate = true;
		}

        public Character.Direction HeroMoveDirection {
            get { return heroDirection; }
            set { heroDirection = value; }
        }

		public override void Reset()
		{
			
			gameObject = null;
			mpButtonObject = null;
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			unitManager = go.GetComponent<UnitManager>();
            envManager = go.GetComponent<EnvManager>();
			hero = unitManager.SummonedHero;

            userProfileMgr = Manager.UserProfileManager;
            userProfile = userProfileMgr.GetSelectedProfile();

            freezeSkill = Fsm.GetFsmBool("freezeSkill");

            // Each timer starts at the full attackCoolDown, so skills are not usable right after
            // the state begins; float.Parse throws if the attribute is not numeric.
            spCoolDownTimer = new List<float>(hero.SpDef.Count);
            for (int i = 0; i < hero.SpDef.Count; ++i) {
                spCoolDownTimer.Add(float.Parse((string)hero.SpDef[i].AttributeMap["attackCoolDown"]));
            }


            skillButtons = GameObject.Find("SkillControl").GetComponentsInChildren<SkillButton>();
            // Sorts with the SkillButton comparison, so StartSPAttack's loop over i lines up with
            // the order of userProfile.SelectedSP.
            System.Array.Sort(skillButtons);
            foreach (SkillButton skillButton in skillButtons) {
                skillButton.heroControl = this;
                skillButton.FilledButton.TriggerButton(true);
            }

            heroControlButtons = GameObject.Find("MovementControl").GetComponentsInChildren<HeroControlButton>();
            foreach (HeroControlButton heroControlButton in heroControlButtons) {
                heroControlButton.HeroController = this;
                heroControlButton.enabled = true;
            }

            heroDirection = Character.Direction.None;

            // In FakePVP the enemy hero's state machine is started only now, once the player gains
            // control.
            if (userProfile.GameMode == GamePlayMode.FakePVP) {
                unitManager.SummonedEnemyHero.Fsm.enabled = true;
            }

            go = Fsm.GetOwnerDefaultTarget(mpButtonObject);
            MPButton mpButton = go.GetComponent<MPButton>();
            mpButton.AllowPass = true;

            // Only PVP subscribes to the special-attack response.
            if (userProfile.GameMode == GamePlayMode.PVP) {
                Manager.PhotonNetworkManager.CustomEventHandler += HandleResponseSpecialAttack;
            }
        }

        /// <summary>
        /// Zeroes the timers and unlinks, greys out and clears every skill button, so none stays
        /// pressable after the state ends.
        /// </summary>
        public override void OnExit() {
            for (int i = 0; i < spCoolDownTimer.Count; ++i) {
                spCoolDownTimer[i] = 0.0f;
            }
            foreach (SkillButton skillButton in skillButtons) {
                skillButton.heroControl = null;
                skillButton.FilledButton.TriggerButton(false);
                skillButton.FilledButton.AllowPress = false;
                skillButton.FilledButton.Label.text = string.Empty;
            }
            Manager.PhotonNetworkManager.CustomEventHandler -= HandleResponseSpecialAttack;
        }

        public override void OnFixedUpdate()
		{
            // A timer counts down only while the skill cannot start, that is while it is cooling,
            // frozen, or the hero is mid special attack. It is clamped at 0; for example, 0.01
            // left with deltaTime 0.02 gives 0 and not -0.01.
            for(int i = 0; i < spCoolDownTimer.Count; ++i) {
                if (!ValidToStartSPAttack(i)) {
                    spCoolDownTimer[i] = System.Math.Max(spCoolDownTimer[i] - Time.deltaTime, 0.0f);
                }
            }

            UpdateSkillButton();
        }

        private void UpdateSkillButton() {
            for (int i = 0; i < skillButtons.Length; ++i) {
                // A ready skill is re-enabled only once its timer reaches 0; otherwise the button
                // is disabled and pressing is blocked.
                if (ValidToStartSPAttack(skillButtons[i].spIndex)) {
                    if(spCoolDownTimer[skillButtons[i].spIndex] <= 0.0f)
                        skillButtons[i].DisableButton(false);
                } else {
                    skillButtons[i].FilledButton.allowPress = false;

                    skillButtons[i].DisableButton(true);
                }
            }
        }

        public bool ValidToStartSPAttack(int spIndex) {
            try {
                // Three conditions must all hold: the cooldown is spent, skills are not frozen,
                // and the hero is not in its "Special Attack" state.
                if (spCoolDownTimer[spIndex] <= 0.0f && freezeSkill.Value == false && !hero.Fsm.ActiveStateName.Equals("Special Attack")) {
                    return true;
                }
            } catch(System.Exception e) {
                // An out-of-range index or a missing hero state machine ends up here; it is logged
                // and treated as not ready.
                Debug.Log(e.Message + "\n" + spCoolDownTimer.Count + " " + spIndex + " " + freezeSkill.Value + " " + hero.Fsm);
            }

            return false;
        }

        /// <summary>
        /// Returns true whenever the skill was ready, even when a PVP client started nothing
        /// because waitingResponse was set.
        /// </summary>
        public bool PressedSkillButton(int spIndex) {
            if (ValidToStartSPAttack(spIndex)) {
                if (userProfile.GameMode == GamePlayMode.PVP) {
                    // The host sends first and then starts. The client starts locally first so the
                    // skill responds at once, and then sends.
                    if (Manager.PhotonNetworkManager.IsHost()) {
                        SendRequestSpecialAttack(EventSender.Host, spIndex);
                        StartSPAttack(spIndex);
                    } else {
                        if (!waitingResponse) {
                            StartSPAttack(spIndex);
                            SendRequestSpecialAttack(EventSender.Client, spIndex);
                        }
                    }
                } else {
                    StartSPAttack(spIndex);
                }

                return true;
            } else {
                return false;
            }
        }

        public void StartSPAttack(int spIndex) {
            // The skill level comes from the profile's SPLevel entry keyed by the skill
            // definition's Key; a missing key or a non-numeric LevelNum throws before the cooldown
            // is reset.
            int level = int.Parse(userProfile.SPLevel[hero.SpDef[spIndex].Key].LevelNum);
            spCoolDownTimer[spIndex] = float.Parse((string)hero.SpDef[spIndex].AttributeMap["attackCoolDown"]);
            hero.DoHeroSPAttack(spIndex, level);

            List<string> selectedSp = userProfile.SelectedSP;
            // Only the first min(SelectedSP.Count, skillButtons.Length) buttons are touched. The
            // used skill's button is shown as triggered and the others are disabled until
            // UpdateSkillButton re-enables them.
            for (int i = 0; i < selectedSp.Count; ++i)
            {
                if (i < skillButtons.Length)
                {
                    if (skillButtons[i].spIndex != spIndex)
                        skillButtons[i].DisableButton(true);
                    else
                        skillButtons[i].FilledButton.TriggerButton(true);
                }
            }
        }

        /// <summary>
        /// Copies the direction set by the movement buttons onto the hero, treating any direction
        /// other than Left or Right as None.
        /// </summary>
        public void Move()
        {
            if (hero != null) {
                if (heroDirection == Character.Direction.Left) {
                    hero.MoveDirection = Character.Direction.Left;
                } else if (heroDirection == Character.Direction.Right) {
                    hero.MoveDirection = Character.Direction.Right;
                }else {
                    hero.MoveDirection = Character.Direction.None;
                }

                // Only a PVP client reports its movement, sending the direction flipped into the
                // other side's view.
                if(userProfile.GameMode == GamePlayMode.PVP && !Manager.PhotonNetworkManager.IsHost()) {
                    SendRequestHeroMove(hero.FlipDirection(hero.MoveDirection));
                }
            }
        }

        /// <summary>
        /// Not sent while knocked down, unless the move is a stop, or during a special attack, so
        /// the host does not receive moves the hero cannot make.
        /// </summary>
        private void SendRequestHeroMove(Character.Direction direction) {
            // consider last state receive
            if ((unitManager.SummonedHero.Fsm.ActiveStateName == "Knockdown" && direction != Character.Direction.None) ||
                (unitManager.SummonedHero.Fsm.ActiveStateName == "Special Attack")) {
                return;
            }

            Hashtable ht = new Hashtable();
            ht.Add(ParamKeyHeroMove.Direction, direction);
            // The position is sent as it is, unlike the special attack, which converts its
            // position to the other side.
            ht.Add(ParamKeyHeroMove.Position, hero.transform.position);
            Manager.RequestManager.SendRequestHeroMove(ht);
        }

        private void SendRequestSpecialAttack(EventSender sender, int spIndex)
        {
            Hashtable ht = new Hashtable();
            ht.Add(ParamKeyBasic.Sender, sender);
            ht.Add(ParamKeySPAttack.SPIndex, spIndex);
            ht.Add(ParamKeySPAttack.Position,
                envManager.ConvertPositionToOtherSide(UnitOwner.Player, unitManager.SummonedHero.transform.position));

            Manager.RequestManager.SendRequestSpecialAttack(ht);
        }

        public void HandleResponseSpecialAttack(byte eventCode, Hashtable evData) {
            // Ignores every custom event except special-attack responses, and logs when the
            // expected keys are missing.
            if (!Manager.ResponseManager.CheckCustomResponseCode(CustomResponse.SpecialAttack, evData)) {
                return;
            }

            if (!evData.Contains((int)ParamKeyBasic.Sender) ||
                !evData.Contains((int)ParamKeySPAttack.SPIndex) || !evData.Contains((int)ParamKeySPAttack.Position)) {
                Debug.Log("Require ParamKeySPAttack not found");
                return;
            }
        }

    }

}
