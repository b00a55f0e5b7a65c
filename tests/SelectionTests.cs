/*
 * The SelectMenu scene: allies, skills and items picked into slots and saved, stage presets, the
 * versus countdown, the hero preview, item names, the screen after a hero reset, and the slot
 * button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SelectionTests {
    /// <summary>
    /// These are reassigned by the SelectMenu builder on each load and read by the helpers below.
    /// </summary>
    private GameObject root;
    private Slot[] slots;
    private SelectTableController table;
    private Transform[] heroes;

    /// <summary>
    /// Makes the cell prefab and registers the SelectMenu builder without loading it.
    /// OpenSelectMenu and the special-dungeon test reach the scene through routing instead.
    /// </summary>
    private void BuildSelectMenu() {
        MessagePopup popup = TestGame.MessagePopupPrefab(PopupType.Massage);
        GameObject cellPrefab = new GameObject("Cell");
        // The prefab is kept inactive until its cell fields are set; the tables are given it as
        // cellPrefab.
        cellPrefab.SetActive(false);
        cellPrefab.AddComponent<BoxCollider>();
        SelectTableCell cell = cellPrefab.AddComponent<SelectTableCell>();
        TestGame.Set(cell, "icon", TestGame.Widget<UISprite>(cellPrefab, "icon"));
        TestGame.Set(cell, "qtyLabel", TestGame.Widget<UILabel>(cellPrefab, "qty"));
        TestGame.Set(cell, "lockSprite", TestGame.Widget<UISprite>(cellPrefab, "lock"));
        EngineHost.MakePrefab(cellPrefab);
        TestGame.Scenes["SelectMenu"] = delegate {
            TestGame.PopupRoot(popup);
            root = new GameObject("SelectMenu");
            root.SetActive(false);
            SelectionController controller = root.AddComponent<SelectionController>();
            foreach (string label in new string[] { "titleLabel", "stageLabel", "countDownMessage" }) {
                TestGame.Set(controller, label, TestGame.Widget<UILabel>(root, label));
            }
            SlotController row = ManagerPrefab.Child(root, "Slots").AddComponent<SlotController>();
            // Four slots are built, but each tab activates only as many as it uses: three for
            // allies, one for a skill or item, four for battle items.
            slots = new Slot[4];
            for (int i = 0; i < slots.Length; i++) {
                GameObject go = ManagerPrefab.Child(row.gameObject, "Slot" + i);
                slots[i] = go.AddComponent<Slot>();
                slots[i].slotAnimation = go.AddComponent<Animation>();
                TestGame.Set(slots[i], "cancel", TestGame.Widget<UISprite>(go, "cancel"));
                // Row reads the icon from target.spriteName, so each slot button gets a UISprite
                // as its target.
                UIImageButton button = TestGame.DispatcherButton(go, "button").AddComponent<UIImageButton>();
                button.target = button.gameObject.AddComponent<UISprite>();
                TestGame.Set(slots[i], "slotButton", button);
            }
            TestGame.Set(row, "slots", slots);
            TestGame.Set(controller, "slotController", row);
            // Both tables share the cell prefab. Only the scroll table is stored in table for
            // Cells(); the special dungeon shows the slide panel instead.
            foreach (string panel in new string[] { "scroll", "slide" }) {
                SelectTableController tables = ManagerPrefab.Child(root, panel + "Panel").AddComponent<SelectTableController>();
                TestGame.Set(tables, "cellPrefab", cell);
                TestGame.Set(controller, panel + "Panel", tables.transform);
                TestGame.Set(controller, panel + "TableController", tables);
            }
            table = TestGame.Get<SelectTableController>(controller, "scrollTableController");
            TestGame.Set(controller, "tableController", table);
            // The same next dispatcher is handed to both SelectionController and SelectionMenu
            // below.
            GameObject next = TestGame.DispatcherButton(root, "next");
            TestGame.Set(controller, "backButtonDispatcher", TestGame.DispatcherButton(root, "back").GetComponent<UIButtonEventDispatcher>());
            TestGame.Set(controller, "nextButtonDispatcher", next.GetComponent<UIButtonEventDispatcher>());
            InfoPanel info = ManagerPrefab.Child(root, "Info").AddComponent<InfoPanel>();
            TestGame.Set(info, "nameLabel", TestGame.Widget<UILabel>(info.gameObject, "infoName"));
            TestGame.Set(info, "figureLabel", TestGame.Widget<UILabel>(info.gameObject, "infoFigures"));
            TestGame.Set(controller, "infoPanel", info);

            // SelectionMenu sits on the same root and drives the stage intro, hero models, the
            // random icon and the countdown.
            SelectionMenu menu = root.AddComponent<SelectionMenu>();
            TestGame.Set(menu, "stageIntro", TestGame.Widget<UILabel>(root, "stageIntro"));
            heroes = new Transform[3];
            for (int i = 0; i < 3; i++) {
                heroes[i] = ManagerPrefab.Child(root, "Hero" + (i + 1)).transform;
            }
            TestGame.Set(menu, "heroModel", heroes);
            TestGame.Set(menu, "heroIcon", TestGame.Widget<UISprite>(root, "heroIcon"));
            TestGame.Set(menu, "randonIcon", TestGame.Widget<UISprite>(ManagerPrefab.Child(root, "Random"), "randomIcon"));
            UILabel countDown = TestGame.Widget<UILabel>(root, "heroCountDown");
            // The countdown's TweenScale starts disabled.
            countDown.gameObject.AddComponent<TweenScale>().enabled = false;
            TestGame.Set(menu, "countDownMessage", countDown);
            TestGame.Set(menu, "nextButtonDispatcher", next.GetComponent<UIButtonEventDispatcher>());
            root.SetActive(true);
        };
    }

    /// <summary>Reaches the screen from the Upgrade screen's Continue, at the given stage.</summary>
    private UserProfile OpenSelectMenu(GamePlayMode mode, int dungeon, int stage) {
        // The builder must be registered before routing loads the scene.
        BuildSelectMenu();
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        profile.GameMode = mode;
        profile.CurrentDungeon = dungeon;
        profile.CurrentStage = stage;
        TestGame.Load("Upgrade");
        // Continue from Upgrade reaches SelectMenu, as the Upgrade row in RoutingTests shows.
        Manager.SceneManager.OnClickContinue();
        WaitForSelectMenu();
        return profile;
    }

    /// <summary>Steps frames until the screen has loaded, then waits one second for its fade.</summary>
    private void WaitForSelectMenu() {
        // Polls at most 100 steps of 0.05 s, about 5 s, for the switch. The assert after the extra
        // second fails if the scene never arrived.
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != "SelectMenu"; i++) {
            TestGame.Run(0.05f);
        }
        TestGame.Run(1f);
        Assert.Equal("SelectMenu", SceneManager.GetActiveScene().name);
    }

    private string Label(string name) {
        return TestGame.Find(root, name).GetComponent<UILabel>().text;
    }

    private SelectTableCell[] Cells() {
        return table.GetComponentsInChildren<SelectTableCell>();
    }

    /// <summary>Each slot in use: its icon, "-" when empty, and "!" when locked.</summary>
    private string Row() {
        // One token per active slot: the icon, "-" when the slot has no Def, and "!" appended when
        // it is not clickable. Examples are "icon_U01 - -" and, for a preset, "icon_U01!".
        string row = "";
        foreach (Slot slot in slots) {
            if (slot.gameObject.activeSelf) {
                row += (slot.Def == null ? "-" : TestGame.Get<UIImageButton>(slot, "slotButton").target.spriteName) + (slot.clickable ? "" : "!") + " ";
            }
        }
        return row.Trim();
    }

    /// <summary>
    /// A cell counts as locked while its lockSprite is enabled.
    /// </summary>
    private static bool Locked(SelectTableCell cell) {
        return TestGame.Get<UISprite>(cell, "lockSprite").enabled;
    }

    /// <summary>
    /// The 0.1 s run lets the tab change take effect before the next check.
    /// </summary>
    private void Next() {
        UICamera.Click(TestGame.Find(root, "next"));
        TestGame.Run(0.1f);
    }

    private void ClickSlot(int i) {
        UICamera.Click(TestGame.Find(slots[i].gameObject, "button"));
    }

    /// <summary>
    /// The test walks the allies, skill and item tabs. Each Next saves that tab's pick under a
    /// Hero1_ key, and the last one enters InGame.
    /// </summary>
    [Fact]
    public void PicksAlliesSkillsAndAnItemSavingEachAndGoesIntoTheBattle() {
        TestGame.Start();
        // Sets two of CI20, which the item cell later shows as "x2".
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_CI20_ItemQty", "2");
        OpenSelectMenu(GamePlayMode.PVE, 1, 1);
        Assert.Equal("Choose your allies", Label("titleLabel"));
        Assert.Equal("Stage 1", Label("stageLabel"));
        Assert.Equal("- - -", Row());
        Assert.Single(Cells());

        // After two clicks on the only cell, the row holds that ally once.
        UICamera.Click(Cells()[0].gameObject);
        UICamera.Click(Cells()[0].gameObject);
        Assert.Equal("icon_U01 - -", Row());
        Assert.Equal("Footman", Label("infoName"));
        Assert.Equal("Life 100\nAttack 10", Label("infoFigures"));

        Next();
        Assert.Equal("U01", PlayerPrefs.GetString("Hero1_SelectedArmy"));
        Assert.Equal("Choose your skills", Label("titleLabel"));
        UICamera.Click(Cells()[0].gameObject);
        Assert.Equal("Thunderbolt", Label("infoName"));
        Assert.Equal("Damage 100", Label("infoFigures"));

        Next();
        Assert.Equal("SP01", PlayerPrefs.GetString("Hero1_SelectedSP"));
        Assert.Equal("Choose an item", Label("titleLabel"));
        Assert.Equal("x2", TestGame.Get<UILabel>(Cells()[0], "qtyLabel").text);
        UICamera.Click(Cells()[0].gameObject);
        Assert.Equal("icon_CI20", Row());

        Next();
        Assert.Equal("CI20", PlayerPrefs.GetString("Hero1_UsedItem"));
        TestGame.Run(2f);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The saved army is preloaded into the row and its table cell is locked.
    /// </summary>
    [Fact]
    public void BackStepsATabAndThenLeavesAndEscapeClosesAPopupFirst() {
        TestGame.Start();
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_SelectedArmy", "U01");
        OpenSelectMenu(GamePlayMode.PVE, 1, 1);
        Assert.Equal("icon_U01 - -", Row());
        Assert.True(Locked(Cells()[0]));
        Next();
        // Picking SP01 and pressing Back still saves the skill. It returns to the allies tab with
        // the row restored.
        UICamera.Click(Cells()[0].gameObject);

        UICamera.Click(TestGame.Find(root, "back"));
        TestGame.Run(0.1f);
        Assert.Equal("Choose your allies", Label("titleLabel"));
        Assert.Equal("SP01", PlayerPrefs.GetString("Hero1_SelectedSP"));
        Assert.Equal("icon_U01 - -", Row());

        TestGame.EscapeClosesAPopupThenLeaves("SelectMenu", "Upgrade");
    }

    /// <summary>
    /// Owning a second skill gives two cells in the skill tab.
    /// </summary>
    [Fact]
    public void AFullRowLocksTheTableAndEmptyingASlotUnlocksTheCellsNotPicked() {
        TestGame.Start();
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_SP02", "1");
        OpenSelectMenu(GamePlayMode.PVE, 1, 1);
        Next();
        Assert.Equal(2, Cells().Length);
        // The single skill slot is full after one pick, so both cells lock and clicking the other
        // one changes nothing.
        UICamera.Click(Cells()[0].gameObject);
        Assert.True(Locked(Cells()[0]) && Locked(Cells()[1]));
        UICamera.Click(Cells()[1].gameObject);
        Assert.Equal("icon_SP01", Row());

        // Clicking the filled slot empties it, unlocks both cells and hides Info.
        ClickSlot(0);
        Assert.Equal("-", Row());
        Assert.False(Locked(Cells()[0]) || Locked(Cells()[1]));
        Assert.False(TestGame.Find(root, "Info").activeSelf);
    }

    /// <summary>
    /// Clicking the empty slot 1 leaves the row as it was and keeps Info visible.
    /// </summary>
    [Fact]
    public void AnEmptySlotTakesNoClick() {
        TestGame.Start();
        OpenSelectMenu(GamePlayMode.PVE, 1, 1);
        UICamera.Click(Cells()[0].gameObject);
        ClickSlot(1);
        Assert.Equal("icon_U01 - -", Row());
        Assert.True(TestGame.Find(root, "Info").activeSelf);
    }

    /// <summary>
    /// At stage 2 the allies row is a preset: one slot that is not clickable, with its cell locked.
    /// Slot and cell clicks change nothing.
    /// </summary>
    [Fact]
    public void APresetTabIsShownLockedAndNotSavedBack() {
        TestGame.Start();
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_SelectedArmy", "U01");
        OpenSelectMenu(GamePlayMode.PVE, 1, 2);
        Assert.Equal("icon_U01!", Row());
        Assert.True(Locked(Cells()[0]));
        ClickSlot(0);
        UICamera.Click(Cells()[0].gameObject);
        Assert.Equal("icon_U01!", Row());

        // Clearing the saved value before Next shows that leaving the tab does not write the
        // preset back.
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_SelectedArmy", "");
        Next();
        Assert.Equal("", PlayerPrefs.GetString("Hero1_SelectedArmy"));
    }

    [Fact]
    public void VersusCountdownGoesOnByItselfAndFinishesTheSetup() {
        TestGame.Start();
        TestGame.Versus(new ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient(), false);
        Manager.UserProfileManager.PvpPoint = 90;
        Manager.NetworkEventManager.StartGameState = StartGameState.WaitingSetup;
        OpenSelectMenu(GamePlayMode.PVP, 1, 1);
        // In PVP the stage label is disabled.
        Assert.False(TestGame.Find(root, "stageLabel").GetComponent<UILabel>().enabled);
        UICamera.Click(Cells()[0].gameObject);

        // With no Next pressed, the scene is still SelectMenu at 8 s and Lobby by 11 s. The pick
        // is saved and the state has moved from WaitingSetup to WaitingStartGame.
        TestGame.Run(8f);
        Assert.Equal("SelectMenu", SceneManager.GetActiveScene().name);
        TestGame.Run(3f);
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
        Assert.Equal("U01", PlayerPrefs.GetString("Hero1_SelectedArmy"));
        Assert.Equal(StartGameState.WaitingStartGame, Manager.NetworkEventManager.StartGameState);
    }

    /// <summary>
    /// Two Nexts pass allies and skills to a four-slot battle items tab. The saved list ends with
    /// the picked item after four others, and both start states become WaitingStartGame.
    /// </summary>
    [Fact]
    public void FakeVersusPicksItemsAfterTheSharedOnesAndSetsBothStates() {
        TestGame.Start();
        OpenSelectMenu(GamePlayMode.FakePVP, 1, 1);
        Next();
        Next();
        Assert.Equal("Choose your battle items", Label("titleLabel"));
        Assert.Equal("- - - -", Row());
        UICamera.Click(Cells()[0].gameObject);
        Next();
        Assert.Equal("CI01,CI02,CI04,CI05,CI03", PlayerPrefs.GetString("Hero1_SlotItemKey1"));
        Assert.Equal(StartGameState.WaitingStartGame, Manager.NetworkEventManager.StartGameState);
        Assert.Equal(StartGameState.WaitingStartGame, Manager.NetworkEventManager.ClientStartState);
        TestGame.Run(2f);
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// At stage 3 a random roulette hides the heroes. At 1.5 s they are still hidden; by 2.5 s
    /// Hero1 alone is shown, Random is hidden and "SFX 9" exists.
    /// </summary>
    [Fact]
    public void ARandomHeroIsRevealedWithItsVoiceAfterTheRoulette() {
        TestGame.Start();
        OpenSelectMenu(GamePlayMode.PVE, 1, 3);
        Assert.True(TestGame.Find(root, "Random").activeSelf);
        Assert.False(heroes[0].gameObject.activeSelf);

        TestGame.Run(1.5f);
        Assert.False(heroes[0].gameObject.activeSelf);
        TestGame.Run(1f);
        Assert.True(heroes[0].gameObject.activeSelf && !heroes[1].gameObject.activeSelf);
        Assert.False(TestGame.Find(root, "Random").activeSelf);
        Assert.NotNull(GameObject.Find("SFX 9"));
    }

    /// <summary>
    /// Next during the roulette reveals the selected Hero2 at once, with icon_A02 and "SFX 10".
    /// </summary>
    [Fact]
    public void NextRevealsARandomHeroAtOnce() {
        TestGame.Start();
        Manager.UserProfileManager.SetSelectedHero("Hero2");
        OpenSelectMenu(GamePlayMode.PVE, 1, 3);
        UICamera.Click(TestGame.Find(root, "next"));
        Assert.True(heroes[1].gameObject.activeSelf);
        Assert.Equal("icon_A02", TestGame.Find(root, "heroIcon").GetComponent<UISprite>().spriteName);
        Assert.NotNull(GameObject.Find("SFX 10"));
    }

    [Fact]
    public void NextDuringTheRouletteLeavesTheRevealedHerosIcon() {
        TestGame.Start();
        Manager.UserProfileManager.SetSelectedHero("Hero2");
        OpenSelectMenu(GamePlayMode.PVE, 1, 3);
        Next();
        // Each frame of what is left of the roulette's three seconds.
        for (int i = 0; i < 90; i++) {
            TestGame.Run(0.03f);
            // The icon is checked on every step, so any later change made by the roulette would
            // fail here.
            Assert.Equal("icon_A02", TestGame.Find(root, "heroIcon").GetComponent<UISprite>().spriteName);
        }
    }

    /// <summary>
    /// The info name is checked for each cell in every loaded language.
    /// </summary>
    [Fact]
    public void TheInfoPanelNamesEachItemInEveryLanguage() {
        TestGame.Start();
        OpenSelectMenu(GamePlayMode.FakePVP, 1, 1);
        Next();
        Next();
        foreach (TextAsset language in Localization.instance.languages) {
            Localization.instance.currentLanguage = language.name;
            foreach (SelectTableCell cell in Cells()) {
                UICamera.Click(cell.gameObject);
                // The name must not contain "txt_".
                Assert.DoesNotContain("txt_", Label("infoName"));
                // Emptying slot 0 after each pick keeps the row from filling, since a full row
                // locks the cells.
                ClickSlot(0);
            }
        }
    }

    [Fact]
    public void AfterAProfileResetTheScreenOpensWithEmptyRows() {
        TestGame.Start();
        // The welcome gift is marked as received, so no welcome popup opens over the reset
        // confirmation.
        Manager.UserProfileManager.SetSelectedHero("Hero3");
        Manager.UserProfileManager.ReceivedWelcomeGift = true;
        Manager.UserProfileManager.AddKeyPairConfig("Hero3_U02", "1");
        Manager.UserProfileManager.AddKeyPairConfig("Hero3_U03", "1");
        Manager.UserProfileManager.AddKeyPairConfig("Hero3_SelectedArmy", "U01,U02,U03");
        // The Profile scene of ProfileTests; its Reset, confirmed.
        new ProfileTests().OpenProfile();
        UICamera.Click(GameObject.Find("resetButton"));
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(GameObject.FindObjectOfType<MessagePopup>().gameObject, "okButton"));
        TestGame.Run(0.5f);

        string allies = null;
        // Row is read inside the delegate because after Next it shows the skill tab. The captured
        // log must hold no exception from opening after the reset.
        string log = TestGame.Logged(delegate {
            OpenSelectMenu(GamePlayMode.PVE, 1, 1);
            allies = Row();
            Next();
        });
        Assert.Equal("- - -", allies);
        Assert.Equal("-", Row());
        Assert.DoesNotContain("Exception", log);
    }

    /// <summary>
    /// Continue from Map with dungeon -10 reaches SelectMenu directly. Its stage name and intro
    /// show, the hero appears without the roulette, and the slide panel replaces the scroll panel.
    /// </summary>
    [Fact]
    public void TheSpecialDungeonShowsItsStageAndTheHeroAtOnce() {
        TestGame.Start();
        BuildSelectMenu();
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        profile.CurrentDungeon = -10;
        TestGame.Load("Map");
        Manager.SceneManager.OnClickContinue();
        WaitForSelectMenu();
        Assert.Equal("The Siege", Label("stageLabel"));
        Assert.Equal("Hold the gate with the troops you are given.", Label("stageIntro"));
        Assert.True(heroes[0].gameObject.activeSelf);
        Assert.False(TestGame.Find(root, "Random").activeSelf);
        Assert.True(TestGame.Find(root, "slidePanel").activeSelf && !TestGame.Find(root, "scrollPanel").activeSelf);
    }

    /// <summary>
    /// The handler records sender.Def at the moment it is called. This shows the press reports
    /// "SP01" before the button clears its Def, blanks its icon and hides cancel.
    /// </summary>
    [Fact]
    public void ASlotButtonShowsAnIconOrABlankAndAPressReportsAndClearsIt() {
        TestGame.Start();
        GameObject go = new GameObject("SlotButton");
        go.AddComponent<BoxCollider>();
        SlotButton slotButton = go.AddComponent<SlotButton>();
        slotButton.button = go.AddComponent<UIImageButton>();
        slotButton.button.target = go.AddComponent<UISprite>();
        slotButton.cancel = TestGame.Widget<UISprite>(go, "cancel");
        Definition pressed = null;
        slotButton.pressHandler = delegate(SlotButton sender) { pressed = sender.Def; };

        slotButton.SetupButton(Manager.SpConfig, "SP01");
        Assert.Equal("icon_SP01", slotButton.button.target.spriteName);
        Assert.True(slotButton.cancel.enabled);
        UICamera.Click(go);
        Assert.Equal("SP01", pressed.Key);
        Assert.Null(slotButton.Def);
        Assert.Equal("popup_select_blankicon", slotButton.button.target.spriteName);
        Assert.False(slotButton.cancel.enabled);
    }
}
