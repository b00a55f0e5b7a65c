/*
 * Stops mana generation and works out the battle's coin and gem rewards from the win/lose result
 * and the game mode. It then shows the result popup with them. Adventure rewards come from the
 * level definition, scaled by replay factors; PvP rewards are a fixed base plus a battle-dependent
 * bonus. When the popup finishes showing, ResultPopupHandler reports analytics, adds the rewards
 * and picked items to the profile and saves it. awardCoins and awardGems are fields, so values set
 * in OnEnter carry over into that later callback. Confirming the popup fires sendEvent.
 */
namespace HutongGames.PlayMaker.Actions {
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using UnityEngine;

	[ActionCategory("Game Logic - Main Game")]
    [Tooltip("End Game Result")]
    public class EndGameResult : FsmStateAction {

        [RequiredField]
        [Tooltip("Trigger Spawn Wave Timer")]
        public FsmOwnerDefault spawnTimerObject;

        [RequiredField]
        [Tooltip("Trigger MP Generator")]
        public FsmOwnerDefault mpGeneratorObject;

        [RequiredField]
        [Tooltip("Result Panel")]
        public FsmOwnerDefault resultPanelObject;

        public FsmEvent sendEvent;

        /// <summary>
        /// Optional; only its timer is stopped when present.
        /// </summary>
        private MPGenerator mpGenerator;

        private UnitManager unitManager; 
        private ResultPanel resultPanel;
        private LevelManager levelManager;
        private DropItemsManager dropItemsManager;
        /// <summary>
        /// Set in OnEnter and credited to the profile in ResultPopupHandler; an OnEnter path that
        /// does not assign one leaves its earlier value in place.
        /// </summary>
        private int awardCoins;
        private int awardGems;

        /// <summary>
        /// Base PvP coin rewards, to which a battle-dependent bonus is added.
        /// </summary>
        private const int PVP_WIN_AWARD_POINT = 100;
        private const int PVP_LOSE_AWARD_POINT = 50;
        private const int PVP_DRAW_AWARD_POINT = 25;

        public override void Reset() {
            spawnTimerObject = null;
        }

	    public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(spawnTimerObject);

            // LevelManager, UnitManager and DropItemsManager are all read from the
            // mpGeneratorObject target, so that object must carry them.
            go = Fsm.GetOwnerDefaultTarget(mpGeneratorObject);
            levelManager = go.GetComponent<LevelManager>();
            unitManager = go.GetComponent<UnitManager>();
            dropItemsManager = go.GetComponent<DropItemsManager>();

            mpGenerator = go.GetComponent<MPGenerator>();
            // Stopping the timer halts mana generation while the result is on screen.
            if(mpGenerator!=null)
                mpGenerator.TriggerTimer = false;

            Hashtable definitionParamater = new Hashtable();
            definitionParamater.Add("BattleResult", levelManager.playerWinLose);

            UserProfileManager profileMgr = Manager.UserProfileManager;
            UserProfile profile = profileMgr.GetSelectedProfile();
            
            if (levelManager.playerWinLose == PlayerWinLose.Win) {
                definitionParamater.Add("ResultTitle", "Victory");
                definitionParamater.Add("SelectedHero", profile.IngameHeroKey);

                if (profile.GameMode == GamePlayMode.Adventure) {
                    Definition gameDef = Manager.GameConfig.GetDefinitionByInternalKey("game");
                    float coinAwardFactor = 1;
                    float gemAwardFactor = 1;

                    // Replays scale both rewards by factors from the "game" definition; a first
                    // clear keeps factor 1.
                    if (profile.IsReplay()) {
                        coinAwardFactor = float.Parse((string)gameDef.AttributeMap["coinsAwardReplayFactor"], CultureInfo.InvariantCulture);
                        gemAwardFactor = float.Parse((string)gameDef.AttributeMap["gemsAwardReplayFactor"], CultureInfo.InvariantCulture);
                    }

                    Definition levelDef = Manager.LevelConfig.GetLevelSetting(profile.CurrentDungeon, profile.CurrentStage);
                        

                    
                        if (levelDef.AttributeMap["award"] != null) {
                            // The cast truncates; for example, award "125" with factor 0.5 gives
                            // 62.5, which becomes 62 coins.
                            awardCoins = (int)(int.Parse((string)levelDef.AttributeMap["award"]) * coinAwardFactor);
                            definitionParamater.Add("AwardCoinNum", awardCoins.ToString());
                        }

                        // Picked coins and gems are shown separately; they are saved later by
                        // DropItemsManager, not added to awardCoins.
                        definitionParamater.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());

                        if (levelDef.AttributeMap["awardGems"] != null) {
                            awardGems = (int)(int.Parse((string)levelDef.AttributeMap["awardGems"]) * gemAwardFactor);
                            definitionParamater.Add("AwardGemNum", awardGems.ToString());
                        }
                        definitionParamater.Add("PickedGemNum", dropItemsManager.CollectedGems.ToString());         
                 
                   
                } else {
                    // Any non-Adventure win earns 100 plus LevelManager.PvpAwardPoint, for example
                    // 100 + 30 = 130 coins.
                    awardCoins = PVP_WIN_AWARD_POINT + levelManager.PvpAwardPoint;
                    definitionParamater.Add("AwardCoinNum", awardCoins.ToString());
                }

                 // Picked-item icons are shown only on a win, and only if something was picked up.
                 if (dropItemsManager.PickedList.Count > 0) {
                            definitionParamater.Add("PickedItemIcons", dropItemsManager.GetPickedItemIcons(false));
                }

            } else if (levelManager.playerWinLose == PlayerWinLose.Lose) {
                definitionParamater.Add("ResultTitle", "Fail");
                definitionParamater.Add("SelectedHero", profile.IngameHeroKey);
                // An Adventure loss shows only the coins picked up, with no award entry.
                if (profile.GameMode == GamePlayMode.Adventure) {
                    definitionParamater.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());
                } else {
                    awardCoins = PVP_LOSE_AWARD_POINT + levelManager.PvpAwardPoint;
                    definitionParamater.Add("AwardCoinNum", awardCoins.ToString());
                }
            } else {
                definitionParamater.Add("ResultTitle", "Draw");
                definitionParamater.Add("SelectedHero", profile.IngameHeroKey);
                awardCoins = PVP_DRAW_AWARD_POINT + unitManager.UnitCounter.CalculatePVPAward(UnitOwner.Player);
                definitionParamater.Add("AwardCoinNum", awardCoins.ToString());
            }

            string internalKey = ((int)PopupType.Result).ToString();
            Definition popupDef = new Definition(internalKey);
            popupDef.AttributeMap = definitionParamater;
            // ResultPopupHandler receives both the FinishShow and the Confirm responses of this
            // popup.
            Manager.PopupManager.ShowPopup(ResultPopupHandler, popupDef);
        }


        private void ResultPopupHandler(PopupResponse response) {
            switch (response) {
                // Confirm only moves the state machine on; all saving happens earlier, on
                // FinishShow.
                case PopupResponse.Confirm:
                    Fsm.Event(sendEvent);
                    break;
                case PopupResponse.FinishShow:
                    //save progress
                    Debug.Log("StartSave");
                    // Adventure stops the music, reports analytics, plays the win or lose sound,
                    // advances progress on a win and saves picked drops.
                    if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.Adventure) {
                        
                        Manager.Audio.StopBackgroundMusic();

                        //log to flurry
                        if (levelManager.playerWinLose != PlayerWinLose.Draw) {

                            UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
                            int dungeonID = profile.CurrentDungeon;
                            int stageID = profile.CurrentStage;
                            Dictionary<string, string> appDict = new Dictionary<string, string>();
                            appDict.Add("hero", Manager.UserProfileManager.GetSelectedHero());
                            appDict.Add("WinLose", levelManager.PlayerWinLose.ToString());
                            appDict.Add(Manager.UserProfileManager.GetSelectedHero() + "WinLose", levelManager.PlayerWinLose.ToString());

                            for (int i = 0; i < profile.SelectedSummonArmy.Count; i++) {
                                // One key per slot, such as equipedArmy0 and equipedArmy1, so the
                                // report lists every equipped unit in order.
                                appDict.Add("equipedArmy" + i, profile.SelectedSummonArmy[i]);
                            }
                            for (int i = 0; i < profile.SelectedSP.Count; i++) {
                                appDict.Add("equipedSP" + i, profile.SelectedSP[i]);
                            }
                            if (profile.ActivatedItem.Count > 0) {
                                appDict.Add("usedItem", profile.ActivatedItem[0]);
                            }
                            appDict.Add("stage", stageID.ToString());
                            Muneris.Appevent.AppEvents.report("[PVE] End of stage " + stageID).setParameters(appDict).execute();

                            // Dungeon -10 takes a separate event name, spelled "bouns" as it
                            // stands, in place of the dungeon-stage pair.
                            if(dungeonID != -10) {
                                Debug.Log("log to flurry before advance progress : " + "[PVE] " + dungeonID + "-"+stageID+" End of stage ");
                                Muneris.Appevent.AppEvents.report("[PVE] " + dungeonID + "-" + stageID + " End of stage ").setParameters(appDict).execute();
                            } else {
                                Debug.Log("log to flurry before advance progress : " + "[PVE] bouns -" + stageID + " End of stage ");
                                Muneris.Appevent.AppEvents.report("[PVE] bouns -" + stageID + " End of stage ").setParameters(appDict).execute();
                            }
                        }

                        //win
                        if (levelManager.playerWinLose == PlayerWinLose.Win) {
                            Manager.Audio.SoundControl.PlaySFX(0, false);
                            // Advance runs before the rewards are added; the awards were already
                            // worked out in OnEnter from the stage just played.
                            Manager.UserProfileManager.GetSelectedProfile().Advance();
                            Manager.UserProfileManager.GetSelectedProfile().Coins = Manager.UserProfileManager.GetSelectedProfile().Coins + awardCoins;
                            Manager.UserProfileManager.GetSelectedProfile().Gems = Manager.UserProfileManager.GetSelectedProfile().Gems + awardGems;
                            dropItemsManager.SavePickedItem();

                            Manager.AchManager.ProcessMapAchievemnt();

                        }
                        else { //lose           
                            Manager.Audio.SoundControl.PlaySFX(1, false);         
                        }
                        // Picked coins are saved on both wins and losses, while picked items are
                        // saved only on wins.
                        dropItemsManager.SavePickedCoins();
                    } else {
                        // In PvP modes the coin and gem awards are added whatever the result.
                        Manager.UserProfileManager.GetSelectedProfile().Coins = Manager.UserProfileManager.GetSelectedProfile().Coins + awardCoins;
                        Manager.UserProfileManager.GetSelectedProfile().Gems = Manager.UserProfileManager.GetSelectedProfile().Gems + awardGems;
                        if(levelManager.playerWinLose == PlayerWinLose.Win) {
                            // one off reward for bounty related
                            Manager.DailyRewardManager.ProcessOneOffReward("8");
                        }
                    }



                    // Every dungeon except -10 saves the whole profile. Dungeon -10 saves only
                    // selected parts, and skips the army when the level presets it.
                    if (Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon != -10) {
                        Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
                    } else {
                        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
                        LevelDefinition levelDef = Manager.LevelConfig.GetLevel(profile.CurrentDungeon, profile.CurrentStage);
                        Preset preset;
                        // The army is saved when the level has no "army" preset, or when the
                        // preset is anything other than Config or RandomSelect.
                        if (!levelDef.PresetType.TryGetValue("army", out preset) || (preset != Preset.Config && preset != Preset.RandomSelect)) {
                            profile.SaveSelectedArmy();
                        }
                        profile.SaveUsedItem();
                        profile.SaveBeforeGameItemQty();
                        profile.SaveSlotItemKey();
                        profile.SaveInGameQty();
                        profile.SaveCoinsGem();
                    }

                    break;
            }

        }

		public override void OnExit()
		{

        }
	}
}
