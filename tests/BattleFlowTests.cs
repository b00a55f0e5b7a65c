/*
 * The battle's flow: the GameCore FSM built as the battle scene holds it (start, hero control,
 * result, rematch) with its managers, the battle screen's buttons and the player's hero, and the
 * battle's pause, result and tutorial popups. A versus opponent is a second Photon client. The
 * scene also holds what the buffs and the revive offer use (BuffTests).
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ExitGames.Client.Photon.LoadBalancing;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds the battle scene through Battle, then drives it with button presses, clicks and
/// timed TestGame.Run calls. It then checks the FSM's active state, the popups and the saved
/// profile. The fields keep the scene's pieces so that tests and helpers can reach them after
/// BuildScene has run, and a later Battle call replaces them.
/// </summary>
public class BattleFlowTests {
    internal GameObject gameCore;
    internal PlayMakerFSM core;
    internal Hero hero;
    /// <summary>
    /// Index 0 is the auto-hero button under AutoHeroControl and index 1 is the unit summon under
    /// SummonControl.
    /// </summary>
    internal SummonButton[] summons = new SummonButton[2];
    /// <summary>
    /// skills[i] has spIndex i, so index 0 is the first entry of profile.SelectedSP's order as the
    /// game reads it.
    /// </summary>
    private SkillButton[] skills = new SkillButton[2];
    private HeroControlButton left, right;
    internal UserProfile profile;
    /// <summary>
    /// This is null in PvE and FakePVP battles. Each PVP Battle creates a new one, so its Received
    /// list holds only that battle's messages.
    /// </summary>
    private Rival rival;

    /// <summary>The opponent's client: keeps the game's requests that reach it.</summary>
    private class Rival : LoadBalancingClient {
        /// <summary>
        /// Holds the content of each request event in arrival order. Got searches it from the end,
        /// so the latest message of a code wins.
        /// </summary>
        public List<Hashtable> Received = new List<Hashtable>();

        public override void OnEvent(ExitGames.Client.Photon.EventData ev) {
            // The base handler runs first so the client keeps its normal handling. Only events
            // with the game's request code are recorded.
            base.OnEvent(ev);
            if (ev.Code == RequestManager.EVENT_REQUEST) Received.Add((Hashtable)ev[ParameterCode.CustomEventContent]);
        }
    }

    /// <summary>
    /// The battle scene in the given mode, with the given skills or SP01 (5 s) and SP02 (8 s); in
    /// versus the opponent's client shares the room, which the game hosts or joins.
    /// </summary>
    internal void Battle(GamePlayMode mode, bool host, params string[] sp) {
        // Each call starts over from TestGame.Start and reads the selected profile again. That is
        // why a test can call Battle several times.
        TestGame.Start();
        profile = Manager.UserProfileManager.GetSelectedProfile();
        profile.GameMode = mode;
        // With no skills given, the defaults are used. For example, Battle(PVE, false, "SP01")
        // leaves SelectedSP as just ["SP01"].
        profile.SelectedSP = new List<string>(sp.Length > 0 ? sp : new string[] { "SP01", "SP02" });
        // Only PVP gets a second client. FakePVP runs without one.
        if (mode == GamePlayMode.PVP) {
            rival = new Rival();
            TestGame.Versus(rival, host);
        }
        // The scene builder is registered under its name, so any later load of InGame runs
        // BuildScene again. The pause popup's restart relies on this.
        TestGame.Scenes["InGame"] = BuildScene;
        TestGame.Load("InGame");
    }

    private void BuildScene() {
        // The message and confirm-cancel popups come from TestGame. The other four are built
        // below, each as a prefab.
        TestGame.PopupRoot(TestGame.MessagePopupPrefab(PopupType.Massage), TestGame.MessagePopupPrefab(PopupType.AlertConfirmCancel), ResultPopupPrefab(), PausePopupPrefab(), DialogPopupPrefab(), RevivePopupPrefab());
        gameCore = new GameObject("GameCore");
        // GameCore stays inactive until the end of BuildScene. Its managers and FSM therefore
        // become active only once every component, FSM state and variable is in place.
        gameCore.SetActive(false);
        gameCore.AddComponent<UnitManager>();
        gameCore.AddComponent<EnvManager>().BgBound = new Rect(0f, 0f, 10f, 5f);
        gameCore.AddComponent<LevelManager>();
        gameCore.AddComponent<DropItemsManager>();
        gameCore.AddComponent<MPGenerator>();
        gameCore.AddComponent<ReviveManager>();
        GameObject panel = new GameObject("InGamePanel");
        InGamePanel lives = panel.AddComponent<InGamePanel>();
        lives.HeroLife = ManagerPrefab.Child(panel, "HeroLife");
        lives.EnemyLife = ManagerPrefab.Child(panel, "EnemyLife");
        GameObject effect = new GameObject("ItemEffect");
        effect.SetActive(false);
        effect.AddComponent<ItemEffect>().icon = effect.AddComponent<UISprite>();
        // Registered under this resource path so that game code loading the path gets this
        // inactive object.
        EngineHost.RegisterPrefab("Prefabs/Effects/Item/ItemEffect", effect);
        summons[0] = ManagerPrefab.Child(ManagerPrefab.Child(panel, "AutoHeroControl"), "AH01").AddComponent<AutoHeroSummonButton>();
        summons[1] = ManagerPrefab.Child(ManagerPrefab.Child(panel, "SummonControl"), "U01").AddComponent<SummonButton>();
        foreach (SummonButton summon in summons) {
            // Each summon button gets a hidden Silence child as its debuff effect.
            summon.debuffEffect = ManagerPrefab.Child(summon.gameObject, "Silence");
            summon.debuffEffect.SetActive(false);
        }
        GameObject skillControl = ManagerPrefab.Child(panel, "SkillControl");
        for (int i = 1; i >= 0; i--) {
            GameObject button = ManagerPrefab.Child(skillControl, "Skill" + i);
            button.AddComponent<BoxCollider>();
            skills[i] = button.AddComponent<SkillButton>();
            skills[i].spIndex = i;
            skills[i].FilledButton = button.AddComponent<FilledButton>();
            skills[i].FilledButton.Label = TestGame.Widget<UILabel>(button, "Label");
        }
        GameObject movement = ManagerPrefab.Child(panel, "MovementControl");
        left = ManagerPrefab.Child(movement, "Left").AddComponent<HeroControlButton>();
        left.direction = Character.Direction.Left;
        right = ManagerPrefab.Child(movement, "Right").AddComponent<HeroControlButton>();
        right.direction = Character.Direction.Right;
        // The MP button's object is wrapped for HeroControl's mpButtonObject. The first test
        // expects its MPButton to allow passing once Control is entered.
        FsmOwnerDefault mpButton = new FsmOwnerDefault();
        mpButton.GameObject = ManagerPrefab.Child(panel, "MPButton");
        mpButton.GameObject.AddComponent<MPButton>();

        GameObject heroObject = new GameObject("Hero");
        heroObject.SetActive(false);
        // The versus test expects this position in the HeroMove message the client sends.
        heroObject.transform.position = new Vector3(2f, 0f, 0f);
        hero = heroObject.AddComponent<Hero>();
        hero.UnitOwner = UnitOwner.Player;
        hero.HeroKey = "Hero1";
        hero.MaxHp = hero.Hp = 100f;
        heroObject.AddComponent<SpecialAttackPool>();
        PlayMakerFSM heroFsm = heroObject.AddComponent<PlayMakerFSM>();
        // Idle moves to Special Attack on SPECIAL_ATTACK and returns on SPECIAL_ATTACK_FINISHED.
        // The tests read this state to tell whether a skill fired.
        heroFsm.Fsm.States = new FsmState[] { BattleUnitTests.State("Idle", "SPECIAL_ATTACK>Special Attack"), BattleUnitTests.State("Special Attack", "SPECIAL_ATTACK_FINISHED>Idle") };
        heroFsm.Fsm.StartState = "Idle";
        heroObject.SetActive(true);
        // The other side's hero, whose FSM waits for the player to gain control.
        GameObject enemyObject = new GameObject("EnemyHero");
        enemyObject.SetActive(false);
        enemyObject.AddComponent<Hero>().UnitOwner = UnitOwner.Enemy;
        PlayMakerFSM enemyFsm = enemyObject.AddComponent<PlayMakerFSM>();
        enemyFsm.Fsm.States = new FsmState[] { BattleUnitTests.State("Idle") };
        // The enemy FSM starts disabled. The FakePVP test expects it to be enabled once the battle
        // has started.
        enemyFsm.enabled = false;
        enemyObject.SetActive(true);

        // InitGame sends START, which moves the core FSM to Control as soon as it runs. The first
        // test expects Control right after the load.
        InitGame init = new InitGame();
        init.sendEvent = new FsmEvent("START");
        HeroControl control = new HeroControl();
        control.mpButtonObject = mpButton;
        EndGameResult result = new EndGameResult();
        result.sendEvent = new FsmEvent("NEXT");
        AskRetry retry = new AskRetry();
        // The same FsmInt instance goes to AskRetry and to the FSM's int variables, so the action
        // and the named variable are one object.
        FsmInt disconnect = new FsmInt();
        disconnect.Name = "playerDisconnect";
        retry.playerDisconnect = disconnect;
        retry.receiveRetryRequest = false;
        core = gameCore.AddComponent<PlayMakerFSM>();
        // The flow is Init to Control, then to Result on GAME_END, then to Retry on NEXT. From
        // Retry it reaches Done on FINISHED or Main on GO_TO_MAIN_PAGE, and tests check these
        // state names.
        core.Fsm.States = new FsmState[] {
            BattleUnitTests.State("Init", init, "START>Control"), BattleUnitTests.State("Control", control, "GameCore/GAME_END>Result"),
            BattleUnitTests.State("Result", result, "NEXT>Retry"), BattleUnitTests.State("Retry", retry, "FINISHED>Done", "GameCore/GO_TO_MAIN_PAGE>Main"),
            BattleUnitTests.State("Done"), BattleUnitTests.State("Main") };
        core.Fsm.StartState = "Init";
        // The variable is named so that GetFsmBool("freezeSkill") finds it. The first test sets it
        // to true to block skills.
        FsmBool freeze = false;
        freeze.Name = "freezeSkill";
        core.Fsm.Variables.BoolVariables = new FsmBool[] { freeze };
        FsmFloat summonInterval = 3f;
        summonInterval.Name = "summonInterval";
        core.Fsm.Variables.FloatVariables = new FsmFloat[] { summonInterval };
        core.Fsm.Variables.IntVariables = new FsmInt[] { disconnect };
        // Activating GameCore here starts its managers and the core FSM with Init as the start
        // state.
        gameCore.SetActive(true);
    }

    private static ResultPopup ResultPopupPrefab() {
        GameObject root = new GameObject("ResultPopup");
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        // The popup's fields are filled by name through TestGame.Set.
        ResultPopup popup = root.AddComponent<ResultPopup>();
        TestGame.Set(popup, "screenPlane", TestGame.Widget<UISprite>(root, "ScreenPlane"));
        TestGame.Set(popup, "resultTitleLabel", TestGame.Widget<UILabel>(root, "Title"));
        TestGame.Set(popup, "victoryColor", new Color(1f, 1f, 0f, 1f));
        // Six coin labels. Tests read index 2 for the coins awarded, and index 5, which shows 1
        // after a first win that adds one gem.
        UILabel[] coins = new UILabel[6];
        for (int i = 0; i < coins.Length; i++) {
            coins[i] = TestGame.Widget<UILabel>(root, "Coins" + i);
        }
        TestGame.Set(popup, "coinLabels", coins);
        TestGame.Set(popup, "okButton", TestGame.DispatcherButton(root, "OK"));
        // Three dummy heroes. The result test expects the one at index 1 to play Hurray when
        // IngameHeroKey is Hero2.
        Transform[] heroes = new Transform[3];
        for (int i = 0; i < heroes.Length; i++) {
            heroes[i] = TestGame.Widget<Animation>(root, "DummyHero" + i).transform;
        }
        TestGame.Set(popup, "dummyHero", heroes);
        TestGame.Set(popup, "itemTable", TestGame.Widget<UITable>(root, "Items"));
        GameObject item = new GameObject("ResultItem");
        item.SetActive(false);
        item.AddComponent<ResultItem>().ItemIcon = item.AddComponent<UISprite>();
        // The item is made a prefab and used as the icon prefab. The win test expects one
        // ResultItem under the item table for a picked RI01.
        EngineHost.MakePrefab(item);
        TestGame.Set(popup, "iconPrefab", item.GetComponent<ResultItem>());
        tk2dSprite bg = TestGame.Widget<tk2dSprite>(root, "Bg");
        TestGame.Set(popup, "bgGroup", new tk2dSprite[] { bg });
        // Each background in a collection of its own, the loss one second in its collection.
        tk2dSpriteCollectionData[] data = new tk2dSpriteCollectionData[2];
        for (int i = 0; i < data.Length; i++) {
            data[i] = TestGame.Widget<tk2dSpriteCollectionData>(root, "BgData" + i);
            // results_bg_lost sits at id 1 of its collection. A lookup in the wrong collection
            // gives the default id 0, so Background would read results_bg_win or results_bg_frame
            // instead.
            data[i].spriteNames = i == 0 ? new string[] { "results_bg_win" } : new string[] { "results_bg_frame", "results_bg_lost" };
        }
        TestGame.Set(popup, "bgData", data);
        // The background starts on the win collection. The loss test therefore shows that the
        // popup switches both collection and id.
        bg.Collection = data[0];
        TestGame.Set(popup, "gemsInfo", ManagerPrefab.Child(root, "Gems").transform);
        TestGame.Set(popup, "coinsInfo", ManagerPrefab.Child(root, "CoinsInfo").transform);
        EngineHost.MakePrefab(root);
        return popup;
    }

    private static PausePopup PausePopupPrefab() {
        PausePopup popup;
        // Label widgets are created under the popup's own object, while the three buttons are
        // plain children of the body that PopupBody returns.
        GameObject body = TestGame.PopupBody("PausePopup", out popup);
        foreach (string label in new string[] { "title", "continueButtonLabel", "restartButtonLabel", "exitButtonLabel" }) {
            TestGame.Set(popup, label, TestGame.Widget<UILabel>(popup.gameObject, label));
        }
        foreach (string button in new string[] { "continueButton", "restartButton", "exitButton" }) {
            TestGame.Set(popup, button, ManagerPrefab.Child(body, button));
        }
        EngineHost.MakePrefab(popup.gameObject);
        return popup;
    }

    private static RevivePopup RevivePopupPrefab() {
        GameObject root = new GameObject("RevivePopup");
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        RevivePopup popup = root.AddComponent<RevivePopup>();
        TestGame.Set(popup, "screenPlane", TestGame.Widget<UISprite>(root, "ScreenPlane"));
        foreach (string label in new string[] { "title", "message", "coinNum", "gemNum" }) {
            TestGame.Set(popup, label, TestGame.Widget<UILabel>(root, label));
        }
        TestGame.Button<PopupConfirm>(root, popup, "okButton", "okButtonLabel");
        TestGame.Button<PopupCancel>(root, popup, "cancelButton", "cancelButtonLabel");
        TestGame.Set(popup, "itemPanel", ManagerPrefab.Child(root, "Items").transform);
        GameObject icon = new GameObject("Icon");
        icon.SetActive(false);
        TestGame.Set(popup, "iconPrefab", icon.AddComponent<UISprite>());
        // The icon is made a prefab before the root so that it stays a separate prefab rather than
        // part of the popup.
        EngineHost.MakePrefab(icon);
        EngineHost.MakePrefab(root);
        return popup;
    }

    private static DialogPopup DialogPopupPrefab() {
        GameObject root = new GameObject("DialogPopup");
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        DialogPopup popup = root.AddComponent<DialogPopup>();
        TestGame.Set(popup, "screenPlane", TestGame.Widget<UISprite>(root, "ScreenPlane"));
        TestGame.Set(popup, "message", TestGame.Widget<UILabel>(root, "Message"));
        TestGame.Set(popup, "nextButton", TestGame.Widget<UIButton>(root, "Next"));
        TestGame.Set(popup, "nextButtonLabel", TestGame.Widget<UILabel>(root, "NextLabel"));
        UISprite guide = TestGame.Widget<UISprite>(root, "Guide");
        // The guide starts off to the left, at x -650. The dialog test expects it at 124 or -124
        // after Open's 0.5 s run, which is longer than the 0.3 s slide.
        guide.transform.localPosition = new Vector3(-650f, 0f, 0f);
        TweenPosition slide = guide.gameObject.AddComponent<TweenPosition>();
        slide.duration = 0.3f;
        slide.enabled = false;
        TestGame.Set(popup, "charSprite", guide);
        TestGame.Set(popup, "dialogBox", TestGame.Widget<TweenPosition>(root, "Box"));
        EngineHost.MakePrefab(root);
        return popup;
    }

    /// <summary>
    /// Returns null when no popup of that type is open. Tests rely on this to check that a popup
    /// has closed.
    /// </summary>
    internal static PopupController Top(PopupType type) {
        return Manager.PopupManager.GetPopupByType(type);
    }

    internal static string Text(PopupController popup, string label) {
        return TestGame.Get<UILabel>(popup, label).text;
    }

    /// <summary>Ends the battle with the result and waits for the result popup.</summary>
    private ResultPopup End(PlayerWinLose result) {
        // The 0.5 s run gives the result popup time to open before it is read.
        gameCore.GetComponent<LevelManager>().ProcessGameEnd(result);
        TestGame.Run(0.5f);
        return (ResultPopup)Top(PopupType.Result);
    }

    /// <summary>The background the result shows: its sprite's name in its collection, null if none.</summary>
    private static string Background(ResultPopup popup) {
        tk2dSprite bg = TestGame.Get<tk2dSprite[]>(popup, "bgGroup")[0];
        // The sprite's id is read in whichever collection the sprite holds. For example, a loss
        // gives collection bgData[1] with id 1, which reads results_bg_lost. An id outside the
        // names gives null.
        return bg.spriteId >= 0 && bg.spriteId < bg.Collection.spriteNames.Length ? bg.Collection.spriteNames[bg.spriteId] : null;
    }

    /// <summary>The last message of the code the opponent got, with its keys as they arrived.</summary>
    private Hashtable Got(CustomRequest code) {
        // Service lets the opponent's client process what has arrived before Received is searched.
        // The stored code must be a boxed byte, because byte.Equals(object) is false for an int.
        rival.Service();
        for (int i = rival.Received.Count - 1; i >= 0; i--) {
            if (((byte)code).Equals(rival.Received[i][RequestManager.KEY_REQUEST_CODE])) return rival.Received[i];
        }
        return null;
    }

    [Fact]
    public void InitGameStartsHeroControlWhoseButtonsMoveTheHeroAndFireSkillsAfterTheirCooldown() {
        Battle(GamePlayMode.PVE, false);
        // The skills use the defaults SP01 (5 s) and SP02 (8 s).
        Assert.Equal("Control", core.ActiveStateName);
        Assert.Same(hero, gameCore.GetComponent<UnitManager>().SummonedHero);
        Assert.True(TestGame.Find(GameObject.Find("InGamePanel"), "MPButton").GetComponent<MPButton>().AllowPass);

        left.gameObject.SendMessage("OnPress", true);
        Assert.Equal(Character.Direction.Left, hero.MoveDirection);
        right.gameObject.SendMessage("OnPress", true);
        Assert.Equal(Character.Direction.Right, hero.MoveDirection);
        right.gameObject.SendMessage("OnPress", false);
        Assert.Equal(Character.Direction.None, hero.MoveDirection);

        // The skills start cooling down, counted down on their buttons, and a press is refused.
        Assert.NotEqual("", skills[0].FilledButton.Label.text);
        UICamera.Click(skills[0].gameObject);
        Assert.Equal("Idle", hero.Fsm.ActiveStateName);
        // The test expects SP01's 5 s to have ended and SP02's 8 s to still be counting on its
        // label.
        TestGame.Run(4.5f);
        Assert.Equal("", skills[0].FilledButton.Label.text);
        Assert.Equal("3", skills[1].FilledButton.Label.text);
        UICamera.Click(skills[0].gameObject);
        Assert.Equal("Special Attack", hero.Fsm.ActiveStateName);
        Assert.Equal(1, hero.GetComponent<SpecialAttackPool>().pendingSpecialAttack);
        TestGame.Run(0.1f);
        Assert.Equal("5", skills[0].FilledButton.Label.text);
        // While one skill plays, the other button refuses presses even though its cooldown has
        // ended.
        Assert.False(skills[1].FilledButton.AllowPress);

        // Mid-skill the timers keep running; once back, a frozen hero starts nothing.
        hero.Fsm.Fsm.Event("SPECIAL_ATTACK_FINISHED");
        core.Fsm.Variables.GetFsmBool("freezeSkill").Value = true;
        // About 4.6 s plus these 6 s have passed since the load, which is beyond both SP01's
        // restarted 5 s and SP02's 8 s. The refused click therefore comes from freezeSkill alone.
        TestGame.Run(6f);
        UICamera.Click(skills[0].gameObject);
        Assert.Equal("Idle", hero.Fsm.ActiveStateName);
        core.Fsm.Variables.GetFsmBool("freezeSkill").Value = false;
        TestGame.Run(0.1f);
        UICamera.Click(skills[1].gameObject);
        Assert.Equal(2, hero.GetComponent<SpecialAttackPool>().pendingSpecialAttack);

        // Leaving the state unlinks and clears the buttons.
        End(PlayerWinLose.Lose);
        Assert.Null(skills[0].heroControl);
        Assert.False(skills[0].FilledButton.AllowPress);
        Assert.Equal("", skills[1].FilledButton.Label.text);
    }

    [Fact]
    public void AHeroWithOneSkillCountsItDownAndLeavesTheSpareButtonBlank() {
        Battle(GamePlayMode.PVE, false, "SP01");
        // Captures the log during the run. A hero with one skill must not raise an exception from
        // the button that has no skill.
        Assert.DoesNotContain("Exception", TestGame.Logged(delegate { TestGame.Run(1f); }));
        Assert.Equal("4", skills[0].FilledButton.Label.text);
        Assert.Equal("", skills[1].FilledButton.Label.text);
    }

    [Fact]
    public void InVersusTheClientSendsItsMovesAndSkillsAndTheHostOnlyItsSkills() {
        Battle(GamePlayMode.PVP, false);
        left.gameObject.SendMessage("OnPress", true);
        // Pressing Left yields Right in the message the test expects, and the position is the
        // hero's start from BuildScene.
        Hashtable move = Got(CustomRequest.HeroMove);
        Assert.Equal((int)Character.Direction.Right, move[(int)ParamKeyHeroMove.Direction]);
        Assert.Equal(new Vector3(2f, 0f, 0f), move[(int)ParamKeyHeroMove.Position]);
        // 5.1 s covers SP01's 5 s cooldown, so the click fires the skill.
        TestGame.Run(5.1f);
        UICamera.Click(skills[0].gameObject);
        Assert.Equal("Special Attack", hero.Fsm.ActiveStateName);
        Hashtable skill = Got(CustomRequest.SpecialAttack);
        Assert.Equal((int)EventSender.Client, skill[(int)ParamKeyBasic.Sender]);
        Assert.Equal(0, skill[(int)ParamKeySPAttack.SPIndex]);
        Assert.Equal(new Vector3(8f, 0f, 0f), skill[(int)ParamKeySPAttack.Position]);

        // A new battle and a new Rival, this time with the game as host. A null HeroMove means the
        // host sent no move at all.
        Battle(GamePlayMode.PVP, true);
        left.gameObject.SendMessage("OnPress", true);
        TestGame.Run(5.1f);
        UICamera.Click(skills[0].gameObject);
        Assert.Null(Got(CustomRequest.HeroMove));
        Assert.Equal((int)EventSender.Host, Got(CustomRequest.SpecialAttack)[(int)ParamKeyBasic.Sender]);
    }

    [Fact]
    public void ResultAwardsTheStageAdvancesSavesAndConfirmMovesOn() {
        Battle(GamePlayMode.PVE, false);
        int coins = profile.Coins, gems = profile.Gems;
        DropItemsManager drops = gameCore.GetComponent<DropItemsManager>();
        // The test expects 107 coins from these 7 collected coins on a first clear, saved under
        // the Hero1_ prefix of the hero key.
        drops.CollectedCoins = 7;
        drops.PickedList.Add("RI01");
        ResultPopup popup = End(PlayerWinLose.Win);
        Assert.Equal("Victory", Text(popup, "resultTitleLabel"));
        Assert.Equal("107", TestGame.Get<UILabel[]>(popup, "coinLabels")[2].text);
        Assert.Equal("1", TestGame.Get<UILabel[]>(popup, "coinLabels")[5].text);
        Assert.Equal("icon_RI01", TestGame.Get<UITable>(popup, "itemTable").GetComponentInChildren<ResultItem>().ItemIcon.spriteName);
        Assert.Equal("results_bg_win", Background(popup));
        Assert.Equal((coins + 107).ToString(), PlayerPrefs.GetString("Hero1_CoinTotal"));
        Assert.Equal(gems + 1, profile.Gems);
        Assert.Equal("1", PlayerPrefs.GetString("Hero1_RI01_ItemQty"));
        // The last stage value becomes 2, so the stage is counted as cleared.
        Assert.Equal("2", PlayerPrefs.GetString("Hero1_LastStage_1"));
        // OK sends NEXT, and Retry in PvE finishes straight into Done.
        UICamera.Click(TestGame.Find(popup.gameObject, "OK"));
        Assert.Equal("Done", core.ActiveStateName);

        // A replay of the stage gives half the coins and no gems, on a device that writes a half
        // as 0,5 too; a loss and a draw show theirs.
        Battle(GamePlayMode.PVE, false);
        // Marking stage 1 as already cleared makes this win a replay, and a replay shows 50.
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_LastStage_1", "2");
        coins = profile.Coins;
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Assert.Equal("50", TestGame.Get<UILabel[]>(End(PlayerWinLose.Win), "coinLabels")[2].text);
        // The previous culture is restored so that the later parts run with the original number
        // format.
        CultureInfo.CurrentCulture = culture;
        Assert.Equal(coins + 50, profile.Coins);
        Battle(GamePlayMode.PVE, false);
        popup = End(PlayerWinLose.Lose);
        Assert.Equal("Fail", Text(popup, "resultTitleLabel"));
        Assert.Equal("results_bg_lost", Background(popup));
        // A draw is checked in FakePVP mode.
        Battle(GamePlayMode.FakePVP, false);
        Assert.Equal("Draw", Text(End(PlayerWinLose.Draw), "resultTitleLabel"));
    }

    [Fact]
    public void AVersusResultGivesItsBasePlusTheBonusAndAWinItsGift() {
        Battle(GamePlayMode.FakePVP, false);
        Assert.True(gameCore.GetComponent<UnitManager>().SummonedEnemyHero.Fsm.enabled);
        int coins = profile.Coins;
        ResultPopup popup = End(PlayerWinLose.Win);
        // The test expects a win's coins to be 100 plus the per-unit bonus, both shown and added
        // to the profile.
        Assert.Equal((100 + UnitCounter.PVP_AWARD_PER_UNIT).ToString(), TestGame.Get<UILabel[]>(popup, "coinLabels")[2].text);
        Assert.Equal(coins + 100 + UnitCounter.PVP_AWARD_PER_UNIT, profile.Coins);
        Assert.Contains("8", Manager.UserProfileManager.PendRewardList);
        UICamera.Click(TestGame.Find(popup.gameObject, "OK"));
        Assert.Equal("Done", core.ActiveStateName);
        Battle(GamePlayMode.FakePVP, false);
        Assert.Equal("55", TestGame.Get<UILabel[]>(End(PlayerWinLose.Lose), "coinLabels")[2].text);
    }

    /// <summary>Ends a versus battle and confirms its result, which asks for a rematch.</summary>
    private void ToRematch() {
        // Loses the battle and confirms the result with OK. The 0.5 s run lets Retry put its
        // question in a message popup.
        UICamera.Click(TestGame.Find(End(PlayerWinLose.Lose).gameObject, "OK"));
        TestGame.Run(0.5f);
    }

    /// <summary>
    /// Clicks the named button on the message popup currently on top, then gives the answer 0.5 s
    /// to take effect.
    /// </summary>
    private static void Answer(string button) {
        UICamera.Click(TestGame.Find(Top(PopupType.Massage).gameObject, button));
        TestGame.Run(0.5f);
    }

    [Fact]
    public void RematchAnswersGoToTheOpponentOnce() {
        Battle(GamePlayMode.PVP, false);
        ToRematch();
        Assert.Equal("Play again?", Text(Top(PopupType.Massage), "message"));
        Answer("okButton");
        // The answer is sent once as a Retry request whose Retry key is a byte.
        Assert.Equal(true, Got(CustomRequest.Retry)[(byte)ParamKeyRetry.Retry]);
        Assert.Equal("Done", core.ActiveStateName);

        // After a PvE battle in the same run, the opponent asks first: the question is put again,
        // once, and the answer goes to the opponent.
        Battle(GamePlayMode.PVE, false);
        // A PvE battle followed by a reload in PVP without TestGame.Start, so whatever the PvE run
        // left behind carries over into the versus battle.
        ToRematch();
        profile.GameMode = GamePlayMode.PVP;
        rival = new Rival();
        TestGame.Versus(rival, false);
        TestGame.Load("InGame");
        ToRematch();
        Hashtable ask = new Hashtable();
        ask[ParamKeyRetry.Retry] = true;
        ask[RequestManager.KEY_REQUEST_CODE] = (byte)CustomRequest.Retry;
        // The opponent asks for a rematch while the question is already open. Only one popup may
        // be on top, and its message changes.
        rival.OpRaiseEvent(RequestManager.EVENT_REQUEST, ask, true, 0);
        TestGame.Run(0.2f);
        Assert.Equal("Your opponent wants to play again. Play again?", Text(Top(PopupType.Massage), "message"));
        Assert.Equal(1, Manager.PopupManager.NumOfPopupOnTop());
        Answer("okButton");
        Assert.Equal(true, Got(CustomRequest.Retry)[(byte)ParamKeyRetry.Retry]);
        Assert.Equal("Done", core.ActiveStateName);

        // No leaves the room; too few points warn and answer no.
        Battle(GamePlayMode.PVP, false);
        ToRematch();
        Answer("cancelButton");
        Assert.Equal(false, Got(CustomRequest.Retry)[(byte)ParamKeyRetry.Retry]);
        // Cancel answers no and leaves the room, so there is no current room.
        Assert.Null(Manager.PhotonNetworkManager.CurrentRoom);
        Battle(GamePlayMode.PVP, false);
        // With PvpPoint lowered to 10, the test expects OK to answer no and to show the warning
        // instead.
        Manager.UserProfileManager.PvpPoint = 10f;
        ToRematch();
        Answer("okButton");
        Assert.Equal(false, Got(CustomRequest.Retry)[(byte)ParamKeyRetry.Retry]);
        Assert.Equal("Thunder needs more energy. Use  to refill it.", Text(Top(PopupType.Massage), "message"));
        Answer("okButton");
        Assert.Equal("Done", core.ActiveStateName);
    }

    [Fact]
    public void AnOpponentWhoLeftBringsTheDisconnectPopup() {
        Battle(GamePlayMode.PVP, false);
        ToRematch();
        rival.OpLeaveRoom();
        // 1 s lets the leave reach the game before the disconnect popup is read.
        TestGame.Run(1f);
        Assert.Equal("Your opponent has left.", Text(Top(PopupType.Massage), "message"));
        Answer("okButton");
        // OK on the disconnect popup leads to Main rather than Done, and the room is gone.
        Assert.Equal("Main", core.ActiveStateName);
        Assert.Null(Manager.PhotonNetworkManager.CurrentRoom);

        // Left during the battle: the popup comes when the rematch would be asked.
        Battle(GamePlayMode.PVP, false);
        // The opponent leaves during the battle, so nothing is shown until the rematch question
        // would come.
        rival.OpLeaveRoom();
        TestGame.Run(0.3f);
        ToRematch();
        Assert.Equal("Your opponent has left.", Text(Top(PopupType.Massage), "message"));
    }

    [Fact]
    public void ResultPopupShowsTheResultAndEscapeGoesBack() {
        Battle(GamePlayMode.PVE, false);
        // Hero2 selects the dummy hero at index 1.
        profile.IngameHeroKey = "Hero2";
        ResultPopup popup = End(PlayerWinLose.Win);
        Assert.Equal(new Color(1f, 1f, 0f, 1f), TestGame.Get<UILabel>(popup, "resultTitleLabel").color);
        Assert.Equal("Hurray", TestGame.Get<Transform[]>(popup, "dummyHero")[1].GetComponent<Animation>().lastPlayedClip);
        Assert.True(TestGame.Get<Transform>(popup, "gemsInfo").gameObject.activeSelf);

        // A draw without gems: the win background, no gem row, no items.
        Battle(GamePlayMode.FakePVP, false);
        gameCore.GetComponent<DropItemsManager>().PickedList.Add("RI01");
        popup = End(PlayerWinLose.Draw);
        Assert.Equal("results_bg_win", Background(popup));
        Assert.False(TestGame.Get<Transform>(popup, "gemsInfo").gameObject.activeSelf);
        // With the gem row hidden, the test expects the coin row to move to y -50.
        Assert.Equal(-50f, TestGame.Get<Transform>(popup, "coinsInfo").localPosition.y);
        Assert.Null(popup.GetComponentInChildren<ResultItem>());
        EngineHost.PressKey(KeyCode.Escape);
        // 3 s lets the Escape key load the Map scene.
        TestGame.Run(3f);
        Assert.Equal("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Every response except FinishShow and FinishHide, in order, from all popups that Open has
    /// shown during the test.
    /// </summary>
    private List<PopupResponse> answers = new List<PopupResponse>();

    private PopupController Open(PopupType type, params string[] pairs) {
        Hashtable attributes = new Hashtable();
        // Pairs alternate between key and value, so "Title", "Pause" sets the Title attribute to
        // Pause.
        for (int i = 0; i < pairs.Length; i += 2) {
            attributes[pairs[i]] = pairs[i + 1];
        }
        // The definition's id is the popup type's number as a string.
        Definition def = new Definition(((int)type).ToString());
        def.AttributeMap = attributes;
        PopupController popup = Manager.PopupManager.ShowPopup(delegate(PopupResponse r) {
            if (r != PopupResponse.FinishShow && r != PopupResponse.FinishHide) answers.Add(r);
        }, def);
        TestGame.Run(0.5f);
        return popup;
    }

    [Fact]
    public void PauseResumesOrRestartsOrExitsEachConfirmed() {
        Battle(GamePlayMode.PVE, false);
        // A paused game's clock stops, its cool-downs with it, while popups still open.
        LevelManager level = gameCore.GetComponent<LevelManager>();
        // While the game is paused, 2 s of steps must leave the cooldown label unchanged.
        level.PauseInGame();
        string cooldown = skills[0].FilledButton.Label.text;
        TestGame.Run(2f);
        Assert.True(level.isGamePaused());
        Assert.Equal(cooldown, skills[0].FilledButton.Label.text);
        // PopupPosition "0,40" is expected to place the animated part at (0, 40, -1).
        PausePopup pause = (PausePopup)Open(PopupType.Pause, "Title", "Pause", "RestartButtonLabel", "Restart", "PopupPosition", "0,40");
        Assert.Equal("Restart", Text(pause, "restartButtonLabel"));
        Assert.Equal(new Vector3(0f, 40f, -1f), TestGame.Get<TweenScaleWithBounce>(pause, "animationObject").transform.localPosition);
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(0.5f);
        // Escape closes the pause popup with Cancel.
        Assert.Equal(PopupResponse.Cancel, answers[0]);
        Assert.Null(Top(PopupType.Pause));
        level.PauseInGame();
        TestGame.Run(2f);
        Assert.False(level.isGamePaused());
        // After this call the test expects the game to run again and the cooldown label to move.
        Assert.NotEqual(cooldown, skills[0].FilledButton.Label.text);

        pause = (PausePopup)Open(PopupType.Pause);
        pause.RestartPressed();
        TestGame.Run(0.5f);
        Assert.Equal("Restart this stage?", Text(Top(PopupType.AlertConfirmCancel), "message"));
        // Cancel on the confirmation returns to the still-open pause popup.
        UICamera.Click(TestGame.Find(Top(PopupType.AlertConfirmCancel).gameObject, "cancelButton"));
        TestGame.Run(0.5f);
        Assert.NotNull(Top(PopupType.Pause));
        pause.RestartPressed();
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(Top(PopupType.AlertConfirmCancel).gameObject, "okButton"));
        // 3 s lets the confirmed restart reload InGame through the registered builder.
        TestGame.Run(3f);
        Assert.Equal(PopupResponse.Confirm, answers[answers.Count - 1]);
        Assert.Equal("InGame", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);

        // With a tutorial active, a confirmed exit is expected to end it and mark it as passed.
        Manager.UserProfileManager.ActiveTutorial = true;
        pause = (PausePopup)Open(PopupType.Pause);
        pause.ExitPressed();
        TestGame.Run(0.5f);
        Assert.Equal("Leave this stage?", Text(Top(PopupType.AlertConfirmCancel), "message"));
        UICamera.Click(TestGame.Find(Top(PopupType.AlertConfirmCancel).gameObject, "okButton"));
        TestGame.Run(3f);
        Assert.Equal(PopupResponse.Close, answers[answers.Count - 1]);
        Assert.False(Manager.UserProfileManager.ActiveTutorial);
        Assert.True(Manager.UserProfileManager.isPassedTutorial);
        Assert.Equal("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTutorialPauseHidesRestartAndExitsAtOnce() {
        TestGame.Start();
        // A tutorial scene that holds only the pause popup.
        TestGame.Scenes["Tutorial"] = delegate { TestGame.PopupRoot(PausePopupPrefab()); };
        TestGame.Load("Tutorial");
        PausePopup pause = (PausePopup)Open(PopupType.Pause, "RestartButtonLabel", "Restart");
        Assert.False(TestGame.Get<GameObject>(pause, "restartButton").activeSelf);
        // With restart hidden, the continue button is expected at x -120.
        Assert.Equal(-120f, TestGame.Get<GameObject>(pause, "continueButton").transform.localPosition.x);
        // In the tutorial, exit is expected to need no confirmation and to answer Close directly.
        pause.ExitPressed();
        TestGame.Run(3f);
        Assert.Equal(PopupResponse.Close, answers[0]);
        Assert.Equal("Map", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheTutorialDialogSlidesTheGuideInShowsTheMessageAndPlaysTheVoice() {
        Battle(GamePlayMode.PVE, false);
        AudioClip voice = (AudioClip)Resources.Load("Sound/VO/tutorial/move", typeof(AudioClip));
        // Registered under its resource path so that the dialog's sound "move" finds this clip.
        EngineHost.RegisterPrefab("Sound/VO/tutorial/move", voice);
        DialogPopup dialog = (DialogPopup)Open(PopupType.Tutorial, "tutorFace", "guide", "charDirection", "RIGHT",
            "message", "txt_TutorialMove", "messageTag", "hero", "nextButtonLabel", "Next", "sound", "move");
        // charDirection RIGHT puts the guide at 124, and without it the guide sits at -124.
        Assert.Equal(124f, TestGame.Get<UISprite>(dialog, "charSprite").transform.localPosition.x);
        Assert.Equal("Thunder, hold the arrows to move.", Text(dialog, "message"));
        Assert.True(TestGame.Get<UIButton>(dialog, "nextButton").gameObject.activeSelf);
        Assert.Same(voice, TestGame.Get<AudioSource>(dialog, "playingSfx").clip);
        Assert.True(TestGame.Get<AudioSource>(dialog, "playingSfx").isPlaying);
        dialog.NextPressed();
        Assert.Equal(PopupResponse.Confirm, answers[0]);

        // A step with a next section answers Close and hides itself; without a label, no button.
        dialog = (DialogPopup)Open(PopupType.Tutorial, "message", "txt_Victory", "nextSection", "2");
        Assert.Equal(-124f, TestGame.Get<UISprite>(dialog, "charSprite").transform.localPosition.x);
        // Without a nextButtonLabel attribute, the next button is hidden.
        Assert.False(TestGame.Get<UIButton>(dialog, "nextButton").gameObject.activeSelf);
        dialog.NextPressed();
        TestGame.Run(0.2f);
        Assert.Equal(PopupResponse.Close, answers[1]);
        // The comparison uses Unity's Object equality, so it holds once the popup has been
        // destroyed after hiding.
        Assert.True(dialog == null);
    }
}
