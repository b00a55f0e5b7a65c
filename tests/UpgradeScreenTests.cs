/*
 * The Upgrade screen as the player reaches it from the map: its stage label, free-coins and Amazon
 * buttons and routing; the hero and units tabs with their entries; upgrading an entry through its
 * popup, or the warning that leads to the free-gems or transfer popup when funds are short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Builds an in-memory Upgrade scene and drives it as a player would, from the map's Continue
/// through the tabs, entry buttons and popups, checking labels, colors, currency and reported
/// events. BuildScene assembles the panel, both tabs and their entry prefabs. It is registered
/// under the "Upgrade" scene name, so every later load of that scene runs it again. The heroTab and
/// unitsTab fields are set there and read by the tests. Each test calls TestGame.Start and then
/// OpenUpgrade, and expected amounts follow from the starting profile: for example, a hero upgrade
/// of 100 coins leaves 400.
/// </summary>
public class UpgradeScreenTests {
    /// <summary>
    /// Assigned by BuildScene on each build, so after a reload of the Upgrade scene they refer to
    /// the newest tabs.
    /// </summary>
    private GameObject heroTab, unitsTab;

    /// <summary>
    /// Popup prefab with two sprite fields, three labels and OK/Cancel buttons; once registered as
    /// a prefab, it shows up as "UpgradePopup(Clone)", the name the tests look for.
    /// </summary>
    private static UpgradePopup UpgradePopupPrefab() {
        UpgradePopup popup;
        GameObject body = TestGame.PopupBody("UpgradePopup", out popup);
        foreach (string sprite in new string[] { "icon", "unitIcon" }) {
            ShopPopupTests.Field<UISprite>(popup, body, sprite);
        }
        foreach (string label in new string[] { "title", "levelLabel", "priceLabel" }) {
            ShopPopupTests.Field<UILabel>(popup, body, label);
        }
        ShopPopupTests.Button<PopupConfirm>(body, popup, "okButton");
        ShopPopupTests.Button<PopupCancel>(body, popup, "cancelButton");
        EngineHost.MakePrefab(popup.gameObject);
        return popup;
    }

    /// <summary>An entry prefab: the item, and under it the button with its widgets.</summary>
    private static GameObject Entry<T>() where T : UpgradeButton {
        // The root stays inactive while its button's fields are wired, then becomes the prefab a
        // tab controller uses for each entry; the clickable part is the child named "Button".
        GameObject root = new GameObject("Item");
        root.SetActive(false);
        GameObject go = ManagerPrefab.Child(root, "Button");
        go.AddComponent<BoxCollider>();
        T button = go.AddComponent<T>();
        string[] labels = { "buttonLabel", "levelLabel", "buyAmountLabel", "unlockMsg", "upgradeTitle", "newLabel", "healthText", "atkText" };
        string[] sprites = { "buyUnitSprite", "lockedIcon", "upgradeIcon", "healthIcon", "atkIcon" };
        bool creature = button is UpgradeCreatureButton;
        // Only creature buttons get the last two names of each array: a hero or skill entry wires
        // 6 of the 8 labels and 3 of the 5 sprites, leaving out healthText, atkText, healthIcon
        // and atkIcon.
        for (int i = 0; i < labels.Length - (creature ? 0 : 2); i++) {
            ShopPopupTests.Field<UILabel>(button, go, labels[i]);
        }
        for (int i = 0; i < sprites.Length - (creature ? 0 : 2); i++) {
            ShopPopupTests.Field<UISprite>(button, go, sprites[i]);
        }
        EngineHost.MakePrefab(root);
        return root;
    }

    /// <summary>
    /// Makes a tab button and a sibling panel: the UITab links host, panel and controller, and the
    /// controller fills the UITable under the panel, its addTarget, with entries.
    /// </summary>
    private static GameObject Tab<T>(GameObject parent, UITabHost host, string name) where T : UITabController {
        GameObject tab = ManagerPrefab.Child(parent, name + "Tab");
        tab.AddComponent<BoxCollider>();
        tab.AddComponent<UIButton>();
        // The tests read lastPlayedClip from this Animation to check the TabPress and TabRelease
        // clips played on a switch.
        tab.AddComponent<Animation>();
        UITab uiTab = tab.AddComponent<UITab>();
        T controller = tab.AddComponent<T>();
        ShopPopupTests.Field<UISprite>(controller, tab, "tabIcon");
        ShopPopupTests.Field<UILabel>(controller, tab, "tabLabel");
        GameObject panel = ManagerPrefab.Child(parent, name + "Panel");
        TestGame.Set(uiTab, "tabHost", host);
        TestGame.Set(uiTab, "panel", panel.AddComponent<UIPanel>());
        TestGame.Set(uiTab, "tabController", controller);
        TestGame.Set(controller, "addTarget", ManagerPrefab.Child(panel, "Table").AddComponent<UITable>());
        TestGame.Set(controller, "tabHost", host);
        return tab;
    }

    /// <summary>What the Upgrade scene holds: its popups, the panel with its buttons, the tabs and a buy button.</summary>
    private void BuildScene() {
        // The popup root holds the message, upgrade, free-gems and transfer prefabs, since the
        // tests reach each of these popups from this screen.
        TestGame.PopupRoot(TestGame.MessagePopupPrefab(PopupType.Massage), UpgradePopupPrefab(), ShopPopupTests.FreeGemsPrefab(), ShopPopupTests.TransferPrefab());
        GameObject screen = new GameObject("UpgradePanel");
        // Kept inactive until every reference is set; it is activated as the last step.
        screen.SetActive(false);
        UpgradePanel panel = screen.AddComponent<UpgradePanel>();
        GameObject freeCoins = ManagerPrefab.Child(screen, "FreeCoins");
        freeCoins.AddComponent<BoxCollider>();
        // The free-coins sprite sits on a Background child, while the collider the tests check is
        // on FreeCoins itself.
        ShopPopupTests.Field<UISprite>(panel, ManagerPrefab.Child(freeCoins, "Background"), "freeCoinsBtn");
        ShopPopupTests.Field<UILabel>(panel, freeCoins, "freeCoinsLabel");
        ShopPopupTests.Field<UILabel>(panel, screen, "stageLabel");
        foreach (string button in new string[] { "continueButton", "backButton", "amazonButton" }) {
            TestGame.Set(panel, button, TestGame.DispatcherButton(screen, button).GetComponent<UIButtonEventDispatcher>());
        }
        TestGame.Set(panel, "coinInfo", ManagerPrefab.Child(screen, "CoinInfo").transform);

        // Both tabs hang under one UITabHost, whose tabs array puts the hero tab first.
        UITabHost host = ManagerPrefab.Child(screen, "Tabs").AddComponent<UITabHost>();
        heroTab = Tab<UpgradeHero>(host.gameObject, host, "Hero");
        // The hero tab gets two entry prefabs, one for heroes and one for special skills; the
        // units tab gets creature entries.
        heroTab.GetComponent<UpgradeHero>().upgardeHeroItem = Entry<UpgradeHeroButton>();
        heroTab.GetComponent<UpgradeHero>().upgradeSPItem = Entry<UpgradeSPButton>();
        unitsTab = Tab<UpgradeCreature>(host.gameObject, host, "Units");
        unitsTab.GetComponent<UpgradeCreature>().upgradeCreatureItem = Entry<UpgradeCreatureButton>();
        TestGame.Set(host, "tabs", new UITab[] { heroTab.GetComponent<UITab>(), unitsTab.GetComponent<UITab>() });
        GameObject buy = ManagerPrefab.Child(screen, "buyButton");
        buy.AddComponent<BoxCollider>();
        // The buy button opens the transfer popup and holds the tab host, so closing that popup
        // refreshes the tab, as the end of the short-coins test checks.
        TestGame.Set(buy.AddComponent<BuyButton>(), "popup", PopupType.Transfer);
        TestGame.Set(buy.GetComponent<BuyButton>(), "tabHost", host);
        screen.SetActive(true);
    }

    /// <summary>From the map, as Continue takes the player there.</summary>
    private void OpenUpgrade() {
        // With the builder registered, loading "Upgrade" here or through later TestGame.Load calls
        // runs BuildScene again.
        TestGame.Scenes["Upgrade"] = BuildScene;
        TestGame.Load("Map");
        Manager.SceneManager.OnClickContinue();
        // Two seconds covers the scene change before the active scene is checked.
        TestGame.Run(2f);
        Assert.Equal("Upgrade", SceneManager.GetActiveScene().name);
    }

    private static GameObject Entry(string name) {
        // An entry's clickable part is its child "Button", not the item object itself.
        return TestGame.Find(GameObject.Find(name), "Button");
    }

    private static UILabel Label(string entry, string name) {
        return TestGame.Find(GameObject.Find(entry), name).GetComponent<UILabel>();
    }

    private static void Confirm(string popupName) {
        // Half a second on each side of the click lets the popup open, then act on OK before the
        // next assertion.
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(GameObject.Find(popupName), "okButton"));
        TestGame.Run(0.5f);
    }

    /// <summary>
    /// In PVE the panel shows the stage and hides free coins; in PVP with an offerwall available it
    /// hides the stage label, shows free coins and moves the coin info. Continue leads to
    /// SelectMenu, and both Escape and Back end on Map.
    /// </summary>
    [Fact]
    public void OpensFromTheMapWithTheStageInPveAndRoutesContinueBackAndEscape() {
        TestGame.Start();
        UserProfile hero = Manager.UserProfileManager.GetSelectedProfile();
        hero.CurrentStage = 2;
        OpenUpgrade();
        Assert.Equal("Stage 2", GameObject.Find("stageLabel").GetComponent<UILabel>().text);
        // PVE hides both the free-coins sprite and its collider, and no amazonButton exists.
        Assert.False(GameObject.Find("freeCoinsBtn").GetComponent<UISprite>().enabled);
        Assert.False(GameObject.Find("FreeCoins").GetComponent<Collider>().enabled);
        Assert.False(GameObject.Find("amazonButton") != null);

        UICamera.Click(GameObject.Find("continueButton"));
        TestGame.Run(2f);
        Assert.Equal("SelectMenu", SceneManager.GetActiveScene().name);

        // The offerwall is marked available and the mode set to PVP before the reload, so the
        // rebuilt panel uses the free-coins layout.
        Muneris.Takeover.Takeovers.Available["offerwall"] = 1;
        hero.GameMode = GamePlayMode.PVP;
        TestGame.Load("Upgrade");
        Assert.False(GameObject.Find("stageLabel").GetComponent<UILabel>().enabled);
        Assert.True(GameObject.Find("freeCoinsBtn").GetComponent<UISprite>().enabled);
        // With the free-coins button shown, the coin info is placed at x 30.
        Assert.Equal(30f, GameObject.Find("CoinInfo").transform.localPosition.x);
        // FreeGemPressed is sent as a message, the way the button would call it, and is expected
        // to report an "offerwall" event.
        GameObject.Find("UpgradePanel").SendMessage("FreeGemPressed");
        Assert.Contains("offerwall", Muneris.Appevent.AppEvents.Reported);

        // Back in PVE before the Escape check, which is expected to end on Map.
        hero.GameMode = GamePlayMode.PVE;
        TestGame.EscapeClosesAPopupThenLeaves("Upgrade", "Map");

        TestGame.Load("Upgrade");
        UICamera.Click(GameObject.Find("backButton"));
        TestGame.Run(2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Hero entries show level, price and currency: Hero1 at level 1 costs 100 gold, SP01 costs 5
    /// gems, AH01 is locked until stage 2, and SP02 offers Buy. In the units tab, a unit that is
    /// open but not yet bought is marked new and its attack is hidden.
    /// </summary>
    [Fact]
    public void TheHeroTabListsTheHeroPartnersAndSkillsAndTheUnitsTabTheUnits() {
        TestGame.Start();
        OpenUpgrade();
        Assert.Equal("Level 1", Label("Hero_Hero1", "levelLabel").text);
        Assert.Equal("100", Label("Hero_Hero1", "buyAmountLabel").text);
        Assert.Equal("icon_gold", TestGame.Find(GameObject.Find("Hero_Hero1"), "buyUnitSprite").GetComponent<UISprite>().spriteName);
        Assert.Equal("Thunder", Label("Hero_Hero1", "upgradeTitle").text);
        Assert.Equal("Locked", Label("AutoHero_AH01", "buyAmountLabel").text);
        Assert.Equal("Opens at stage 2", Label("AutoHero_AH01", "unlockMsg").text);
        Assert.True(TestGame.Find(GameObject.Find("AutoHero_AH01"), "lockedIcon").GetComponent<UISprite>().enabled);
        Assert.Equal("icon_gem", TestGame.Find(GameObject.Find("SpecialSkill_SP01"), "buyUnitSprite").GetComponent<UISprite>().spriteName);
        Assert.Equal("5", Label("SpecialSkill_SP01", "buyAmountLabel").text);
        Assert.Equal("Buy", Label("SpecialSkill_SP02", "buttonLabel").text);
        // Only the active tab's entries exist, so units are absent until the units tab is chosen.
        Assert.Null(GameObject.Find("Unit_U01"));
        Assert.True(heroTab.GetComponent<UITab>().Panel.enabled);
        Assert.False(unitsTab.GetComponent<UITab>().Panel.enabled);

        // The switch removes the hero entries, enables the units panel, greys the hero tab icon to
        // half intensity, plays TabRelease and TabPress, and disables the pressed tab's collider.
        UICamera.Click(unitsTab);
        Assert.Null(GameObject.Find("Hero_Hero1"));
        Assert.Equal("100", Label("Unit_U01", "healthText").text);
        Assert.Equal("10", Label("Unit_U01", "atkText").text);
        // U02 shows no health text yet.
        Assert.False(Label("Unit_U02", "healthText").enabled);
        Assert.True(unitsTab.GetComponent<UITab>().Panel.enabled);
        Assert.False(heroTab.GetComponent<UITab>().Panel.enabled);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1f), TestGame.Find(heroTab, "tabIcon").GetComponent<UISprite>().color);
        Assert.Equal("TabRelease", heroTab.GetComponent<Animation>().lastPlayedClip);
        Assert.Equal("TabPress", unitsTab.GetComponent<Animation>().lastPlayedClip);
        Assert.False(unitsTab.GetComponent<Collider>().enabled);

        // Hero1's stage progress is raised to 3, and switching away and back rebuilds the units
        // list: U02's attack shows 15, and U03 is new with its attack hidden.
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_LastStage_1", "3");
        UICamera.Click(heroTab);
        UICamera.Click(unitsTab);
        Assert.Equal("15", Label("Unit_U02", "atkText").text);
        Assert.False(Label("Unit_U03", "atkText").enabled);
        Assert.True(Label("Unit_U03", "newLabel").enabled);
        Assert.False(Label("Unit_U01", "newLabel").enabled);
        // Upgrading U03 through its popup shows its attack of 12 and a heal sprite in the atkIcon
        // slot.
        UICamera.Click(Entry("Unit_U03"));
        Confirm("UpgradePopup(Clone)");
        Assert.Equal("12", Label("Unit_U03", "atkText").text);
        Assert.True(Label("Unit_U03", "atkText").enabled);
        Assert.Equal("icon_heal", TestGame.Find(GameObject.Find("Unit_U03"), "atkIcon").GetComponent<UISprite>().spriteName);
    }

    /// <summary>
    /// Hero1's popup shows the next level and its price. Confirming spends 100 coins, leaving 400,
    /// raises the hero to level 2, and refreshes the entry so its unlock message names stage 3. It
    /// also plays the level-up sound and reports the upgrade event.
    /// </summary>
    [Fact]
    public void ConfirmingAnUpgradeRaisesTheLevelTakesThePriceAndRefreshesTheTab() {
        TestGame.Start();
        OpenUpgrade();
        UserProfile hero = Manager.UserProfileManager.GetSelectedProfile();
        UICamera.Click(Entry("Hero_Hero1"));
        GameObject popup = GameObject.Find("UpgradePopup(Clone)");
        Assert.Equal("Thunder", TestGame.Find(popup, "title").GetComponent<UILabel>().text);
        Assert.Equal("Level 2", TestGame.Find(popup, "levelLabel").GetComponent<UILabel>().text);
        Assert.Equal("100", TestGame.Find(popup, "priceLabel").GetComponent<UILabel>().text);
        Confirm("UpgradePopup(Clone)");
        Assert.Equal(2, hero.HeroLevel);
        Assert.Equal(400, hero.Coins);
        Assert.Equal("Level 2", Label("Hero_Hero1", "levelLabel").text);
        Assert.Equal("Opens at stage 3", Label("Hero_Hero1", "unlockMsg").text);
        // The sound is found as a GameObject named "SFX " followed by the level-up clip.
        Assert.NotNull(GameObject.Find("SFX " + SoundControl.LvupSFX));
        Assert.Contains("[PVE] Upgrade Hero {ID=Hero1, ToLevel=Hero1:2, Hero1=1>2}", Muneris.Appevent.AppEvents.Reported);
    }

    /// <summary>
    /// OnClickIcon shows the message popup as an info card: the entry's image, name and
    /// description, the message scaled to 20 by 20, and no OK button.
    /// </summary>
    [Fact]
    public void AnEntrysIconShowsItsInfo() {
        TestGame.Start();
        OpenUpgrade();
        Entry("Hero_Hero1").GetComponent<UpgradeButton>().OnClickIcon();
        GameObject info = GameObject.Find("MessagePopup(Clone)");
        Assert.Equal("icon_A01", TestGame.Find(info, "image").GetComponent<UISprite>().spriteName);
        Assert.Equal("Thunder", TestGame.Find(info, "title").GetComponent<UILabel>().text);
        Assert.Equal("A hard-hitting warrior.", TestGame.Find(info, "message").GetComponent<UILabel>().text);
        Assert.Equal(new Vector3(20f, 20f, 1f), TestGame.Find(info, "message").transform.localScale);
        Assert.False(TestGame.Find(info, "okButton").activeSelf);
    }

    /// <summary>
    /// Confirming SP01 spends 5 gems, leaving 5, and takes it to its top level, so its labels read
    /// MAX and Max level. After that, clicks on the locked AH01 and on the maxed SP01 show no
    /// popup.
    /// </summary>
    [Fact]
    public void LockedAndMaxedEntriesOpenNothing() {
        TestGame.Start();
        OpenUpgrade();
        UICamera.Click(Entry("SpecialSkill_SP01"));
        Confirm("UpgradePopup(Clone)");
        Assert.Equal(5, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Equal("MAX", Label("SpecialSkill_SP01", "buyAmountLabel").text);
        Assert.Equal("Max level", Label("SpecialSkill_SP01", "buttonLabel").text);
        UICamera.Click(Entry("AutoHero_AH01"));
        UICamera.Click(Entry("SpecialSkill_SP01"));
        Assert.False(Manager.PopupManager.IsShowing);
    }

    /// <summary>
    /// Spending 8 gems leaves 2, below SP01's price of 5, so its price shows red; confirming then
    /// closes the popup and shows the gems warning. Confirming the warning opens free gems without
    /// spending anything. After 10 gems are added, for 12 in all, closing free gems refreshes the
    /// tab and the red goes away.
    /// </summary>
    [Fact]
    public void ShortGemsWarnThenOpenFreeGemsWhoseCloseRefreshesTheTab() {
        TestGame.Start();
        OpenUpgrade();
        Manager.UpgradeManager.Purchase(BuyUnit.Gems, 8);
        UICamera.Click(Entry("SpecialSkill_SP01"));
        Assert.Equal(Color.red, Label("SpecialSkill_SP01", "buyAmountLabel").color);
        Confirm("UpgradePopup(Clone)");
        Assert.Null(GameObject.Find("UpgradePopup(Clone)"));
        Assert.Equal("Not enough gems", Label("MessagePopup(Clone)", "title").text);
        Confirm("MessagePopup(Clone)");
        Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.FreeGems));
        Assert.Equal(2, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Manager.UpgradeManager.Purchase(BuyUnit.Gems, -10);
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(GameObject.Find("FreeGemsPopup(Clone)"), "closeButton"));
        Assert.NotEqual(Color.red, Label("SpecialSkill_SP01", "buyAmountLabel").color);
    }

    /// <summary>
    /// Spending 450 coins leaves 50, short of the hero's 100. The warning leads to the transfer
    /// popup, where a transfer leaves the price red until closing the popup refreshes the tab; the
    /// level stays 1. The transfer popup is then opened from the buy button and 550 coins are spent
    /// before closing it, so the refreshed price is red again.
    /// </summary>
    [Fact]
    public void ShortCoinsWarnThenOpenTheTransferWhoseCloseRefreshesTheTab() {
        TestGame.Start();
        OpenUpgrade();
        Manager.UpgradeManager.Purchase(BuyUnit.Coins, 450);
        UICamera.Click(Entry("Hero_Hero1"));
        Confirm("UpgradePopup(Clone)");
        Assert.Equal("Turn gems into coins?", Label("MessagePopup(Clone)", "message").text);
        Confirm("MessagePopup(Clone)");
        GameObject transfer = GameObject.Find("TransferPopup(Clone)");
        UICamera.Click(TestGame.Find(transfer.GetComponentsInChildren<TransferPackage>()[0].gameObject, "transferBtn"));
        Assert.Equal(Color.red, Label("Hero_Hero1", "buyAmountLabel").color);
        UICamera.Click(TestGame.Find(transfer, "closeButton"));
        Assert.NotEqual(Color.red, Label("Hero_Hero1", "buyAmountLabel").color);
        Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().HeroLevel);

        TestGame.Run(0.5f);
        UICamera.Click(GameObject.Find("buyButton"));
        Manager.UpgradeManager.Purchase(BuyUnit.Coins, 550);
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(GameObject.Find("TransferPopup(Clone)"), "closeButton"));
        Assert.Equal(Color.red, Label("Hero_Hero1", "buyAmountLabel").color);
    }

    /// <summary>
    /// The free-coins button stays hidden even with an offerwall, and amazonButton appears only
    /// after ServiceStatusResponse(true). Its popup gets the cargo's category, the search term
    /// "thor", a rate of 0.08 and gems as currency. Purchases of 25 and 50 then grant 75 × 0.08 = 6
    /// gems, taking the balance from 10 to 16, with a message.
    /// </summary>
    [Fact]
    public void TheAmazonStoreShowsItsButtonWhenReadyAndGrantsGemsForAPurchase() {
        TestGame.Start();
        Muneris.Takeover.Takeovers.Available["offerwall"] = 1;
        Hashtable amazon = new Hashtable();
        amazon.Add("category", "toys");
        amazon.Add("exchangeRate", "2");
        Muneris.Muneris.Instance.Cargo["amazonShopping"] = amazon;
        Manager.CurrentStore = "Amazon";
        // The finally restores the store, clears the cargo and resets the popup count, which are
        // shared state that other tests would otherwise see.
        try {
            OpenUpgrade();
            Assert.False(GameObject.Find("freeCoinsBtn").GetComponent<UISprite>().enabled);
            Assert.Null(GameObject.Find("amazonButton"));
            AmazonShoppingManager.ServiceStatusResponse(true);
            UICamera.Click(GameObject.Find("amazonButton"));
            Assert.Equal(1, AmazonShopping.popupsShown);
            Assert.Equal("toys", AmazonShopping.category);
            Assert.Equal("thor", AmazonShopping.searchTerm);
            Assert.Equal(0.08f, AmazonShopping.exchangeRate, 4);
            Assert.Equal("Gems", AmazonShopping.currency);

            AmazonShoppingManager.PurchaseResponse(new List<float> { 25f, 50f });
            Assert.Equal(16, Manager.UserProfileManager.GetSelectedProfile().Gems);
            Assert.Equal("You received 6 gems.", Label("MessagePopup(Clone)", "message").text);
            TestGame.Load("Map");
        } finally {
            Manager.CurrentStore = "Google";
            Muneris.Muneris.Instance.Cargo.Clear();
            AmazonShopping.popupsShown = 0;
        }
    }
}
