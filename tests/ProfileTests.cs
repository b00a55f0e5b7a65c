/*
 * The Profile scene: the hero carousel and its figures, the welcome gift, Continue, Back and
 * Escape, and resetting a hero from the panel, the reset button and the hero buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProfileTests {
    /// <summary>
    /// These are assigned by the Profile builder on each load, so after a reload they point at the
    /// new scene's objects.
    /// </summary>
    private UserProfilePanel panel;
    private GameObject[] heroes;
    private UILabel[] status;

    /// <summary>
    /// Registers the Profile builder and loads it. The root stays inactive while each serialized
    /// field is set, so the panel's start-up code sees them all when SetActive(true) runs.
    /// SelectionTests also calls this to reset a hero.
    /// </summary>
    internal void OpenProfile() {
        MessagePopup confirm = TestGame.MessagePopupPrefab(PopupType.Popup_Confirm);
        TestGame.Scenes["Profile"] = delegate {
            // The confirm prefab lets the welcome gift and the reset prompt open popups in this
            // scene.
            TestGame.PopupRoot(confirm);
            GameObject root = new GameObject("Profile");
            root.SetActive(false);
            panel = root.AddComponent<UserProfilePanel>();
            foreach (string button in new string[] { "backButton", "continueButton", "leftButton", "rightButton", "resetButton" }) {
                TestGame.Set(panel, button, TestGame.DispatcherButton(root, button));
            }
            heroes = new GameObject[3];
            for (int i = 0; i < 3; i++) {
                heroes[i] = ManagerPrefab.Child(root, "Hero" + (i + 1));
                // Heroes start 300 apart on x. Opening moves the selected hero to x 0; with Hero2
                // selected, Hero1 ends at 600.
                heroes[i].transform.localPosition = new Vector3(300f * i, 0f, 0f);
                // The 0.3 s tween animates carousel moves, which is why the tests run 0.5 s before
                // checking positions.
                heroes[i].AddComponent<TweenPosition>().duration = 0.3f;
                // Only the shown hero's Model is expected to have this PlayMakerFSM enabled.
                ManagerPrefab.Child(heroes[i], "Model").AddComponent<PlayMakerFSM>();
            }
            TestGame.Set(panel, "heroImages", heroes);
            foreach (string label in new string[] { "heroDesc", "heroInfo", "heroNameLb" }) {
                TestGame.Set(panel, label, TestGame.Widget<UILabel>(root, label));
            }
            status = new UILabel[] { TestGame.Widget<UILabel>(root, "life"), TestGame.Widget<UILabel>(root, "attack"), TestGame.Widget<UILabel>(root, "ranged") };
            TestGame.Set(panel, "statusText", status);
            root.SetActive(true);
        };
        TestGame.Load("Profile");
    }

    /// <summary>
    /// Builds "name|description|info|life,attack,ranged" from the panel's labels, so one string
    /// assertion covers the whole panel.
    /// </summary>
    private string Shown() {
        return TestGame.Get<UILabel>(panel, "heroNameLb").text + "|" + TestGame.Get<UILabel>(panel, "heroDesc").text + "|"
            + TestGame.Get<UILabel>(panel, "heroInfo").text + "|" + status[0].text + "," + status[1].text + "," + status[2].text;
    }

    /// <summary>
    /// Waits out the popup's 0.5 s show, because an earlier click is dropped. It then clicks the
    /// named button on the scene's MessagePopup and waits for the hide.
    /// </summary>
    private static void Answer(string button) {
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(GameObject.FindObjectOfType<MessagePopup>().gameObject, button));
        TestGame.Run(0.5f);
    }

    /// <summary>
    /// The panel opens on the hero saved before the scene loads. On the first visit it pays the
    /// welcome gift of 20 gems with a "Welcome!" popup.
    /// </summary>
    [Fact]
    public void OpensOnTheSavedHeroAndGivesTheWelcomeGiftOnce() {
        TestGame.Start();
        Manager.UserProfileManager.SetSelectedHero("Hero2");
        OpenProfile();
        Assert.Equal("Gale|A fighter who hits fastest with the blade.|Level 1|400,40,15", Shown());
        Assert.Equal(Vector3.zero, heroes[1].transform.localPosition);
        Assert.Equal(new Vector3(600f, 0f, 0f), heroes[0].transform.localPosition);
        Assert.True(heroes[1].GetComponentInChildren<PlayMakerFSM>().enabled);
        Assert.False(heroes[0].GetComponentInChildren<PlayMakerFSM>().enabled);
        // An "SFX 1" object is expected for the opening hero at index 1, in line with the per-hero
        // SFX names checked in the arrow test.
        Assert.NotNull(GameObject.Find("SFX 1"));
        Assert.Equal(20, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Equal("Welcome!", TestGame.Find(GameObject.FindObjectOfType<MessagePopup>().gameObject, "title").GetComponent<UILabel>().text);

        Answer("okButton");
        // After confirming, a reload pays nothing again: gems stay at 20 and no popup opens.
        TestGame.Load("Profile");
        Assert.Equal(20, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Null(GameObject.FindObjectOfType<MessagePopup>());
    }

    [Fact]
    public void ArrowsWrapRoundTheHeroesAndPlayEachVoice() {
        TestGame.Start();
        OpenProfile();
        Answer("okButton");
        // Left from the first hero wraps round to Ember and stores Hero3 at once.
        UICamera.Click(GameObject.Find("leftButton"));
        Assert.StartsWith("Ember|", Shown());
        Assert.Equal("Hero3", Manager.UserProfileManager.GetSelectedHero());
        // A press while the carousel is still moving is ignored. The labels stay on Ember, Hero3
        // settles at x 0, and Hero1's "SFX 0" never appears.
        UICamera.Click(GameObject.Find("rightButton"));
        Assert.StartsWith("Ember|", Shown());
        TestGame.Run(0.5f);
        Assert.Equal(Vector3.zero, heroes[2].transform.localPosition);
        Assert.True(GameObject.Find("SFX 0") == null);

        // Right from the third hero wraps to Thunder. Hero3's voice object is gone, Hero1's
        // exists, and Hero1's model FSM is enabled.
        UICamera.Click(GameObject.Find("rightButton"));
        TestGame.Run(0.5f);
        Assert.Equal("Thunder|A warrior who strikes hard up close.|Level 1|500,30,20", Shown());
        Assert.True(GameObject.Find("SFX 2") == null && GameObject.Find("SFX 0") != null);
        Assert.True(heroes[0].GetComponentInChildren<PlayMakerFSM>().enabled);
    }

    [Fact]
    public void ContinueSavesTheHeroAndGoesOnAndBackAndEscapeGoToTitle() {
        TestGame.Start();
        OpenProfile();
        Answer("okButton");
        // Right moves from Hero1 to Hero2. Continue then saves "Hero2" to PlayerPrefs and reaches
        // InGame within 2 s.
        UICamera.Click(GameObject.Find("rightButton"));
        UICamera.Click(GameObject.Find("continueButton"));
        TestGame.Run(2f);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        Assert.Equal("Hero2", PlayerPrefs.GetString("SelectedHero"));

        TestGame.Load("Profile");
        // Back and Escape each lead to Title.
        UICamera.Click(GameObject.Find("backButton"));
        TestGame.Run(2f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);

        TestGame.Load("Profile");
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(2f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AHeroButtonThenContinuePlaysTheHeroShown() {
        TestGame.Start();
        OpenProfile();
        Answer("okButton");
        // Widget creates a "SelectHero3" child with a BoxCollider so it can be clicked;
        // summonIndex 2 is the third hero.
        SelectHeroButton heroButton = TestGame.Widget<BoxCollider>(panel.gameObject, "SelectHero3").gameObject.AddComponent<SelectHeroButton>();
        heroButton.summonIndex = 2;
        heroButton.userProfilePanel = panel;
        UICamera.Click(heroButton.gameObject);
        UICamera.Click(GameObject.Find("continueButton"));
        Assert.StartsWith("Ember|", Shown());
        Assert.Equal("Hero3", PlayerPrefs.GetString("SelectedHero"));
    }

    [Fact]
    public void ResetRestoresTheHeroOnlyWhenConfirmed() {
        TestGame.Start();
        OpenProfile();
        Answer("okButton");
        // Upgrading Hero1 and reloading shows "Level 2", which gives the reset something to undo.
        Manager.UpgradeManager.Upgrade(PurchaseType.Hero, Manager.ArmyUnitConfig, "Hero1");
        TestGame.Load("Profile");
        Assert.Contains("|Level 2|", Shown());

        UICamera.Click(GameObject.Find("resetButton"));
        Assert.Equal("[FF0000]Reset", TestGame.Find(GameObject.FindObjectOfType<MessagePopup>().gameObject, "title").GetComponent<UILabel>().text);
        // Cancel keeps level 2. OK drops the hero to level 1, sets coins to 500 and refreshes the
        // labels without a reload.
        Answer("cancelButton");
        Assert.Equal(2, Manager.UserProfileManager.GetSelectedProfile().HeroLevel);

        UICamera.Click(GameObject.Find("resetButton"));
        Answer("okButton");
        Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
        Assert.Equal(500, Manager.UserProfileManager.GetSelectedProfile().Coins);
        Assert.Contains("|Level 1|", Shown());
    }

    [Fact]
    public void ResetButtonAsksYesOrNoAndHeroButtonsShowTheirHero() {
        TestGame.Start();
        OpenProfile();
        Answer("okButton");
        // The reset button is built inactive so its userProfielPanel field is set before it wakes.
        // The hero button is a child of it.
        GameObject reset = new GameObject("Reset");
        reset.SetActive(false);
        reset.AddComponent<BoxCollider>();
        TestGame.Set(reset.AddComponent<ResetButton>(), "userProfielPanel", panel);
        SelectHeroButton heroButton = TestGame.Widget<BoxCollider>(reset, "SelectHero3").gameObject.AddComponent<SelectHeroButton>();
        heroButton.summonIndex = 2;
        heroButton.userProfilePanel = panel;
        reset.SetActive(true);

        UICamera.Click(heroButton.gameObject);
        Assert.StartsWith("Ember|", Shown());
        // Writes 3 under "Hero3_Hero3" and reloads the profile; the check after Cancel shows
        // HeroLevel then reads 3.
        Manager.UserProfileManager.AddKeyPairConfig("Hero3_Hero3", "3");
        Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();

        UICamera.Click(reset);
        GameObject popup = GameObject.FindObjectOfType<MessagePopup>().gameObject;
        // This popup labels its buttons Yes and No.
        Assert.Equal("Yes", TestGame.Find(TestGame.Find(popup, "okButton"), "Label").GetComponent<UILabel>().text);
        Assert.Equal("No", TestGame.Find(TestGame.Find(popup, "cancelButton"), "Label").GetComponent<UILabel>().text);
        Answer("cancelButton");
        Assert.Equal(3, Manager.UserProfileManager.GetSelectedProfile().HeroLevel);

        UICamera.Click(reset);
        Answer("okButton");
        Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
        Assert.Equal("Ember|An archer who hurts most from afar.|Level 1|450,25,35", Shown());
    }
}
