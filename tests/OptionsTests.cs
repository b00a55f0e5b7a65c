/*
 * The Options scene: its labels, the volume sliders and steps, its buttons and Escape, and the
 * language picker.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class OptionsTests {
    /// <summary>
    /// The seven language buttons built by OpenOptions, kept so the tests can click them and read
    /// their labels.
    /// </summary>
    private GameObject[] languageButtons;
    /// <summary>
    /// The bar marking the current language; its position shows which button is selected.
    /// </summary>
    private UISprite languageBar;

    /// <summary>The Options scene as built: the panel, the language picker and a PopupRoot.</summary>
    private void OpenOptions() {
        // Registers the builder for the "Options" scene rather than building it now; it runs on
        // each load of that scene, including the reload in CustomerSupportAndBackAndEscape.
        MessagePopup prefab = TestGame.MessagePopupPrefab(PopupType.Massage);
        TestGame.Scenes["Options"] = delegate {
            TestGame.PopupRoot(prefab);
            GameObject root = new GameObject("Options");
            // The root stays inactive until every field is set, so OptionPanel and
            // LanguageButtonControl only start once wired.
            root.SetActive(false);
            OptionPanel panel = root.AddComponent<OptionPanel>();
            foreach (string button in new string[] { "backButton", "tutorialButton", "csButton" }) {
                TestGame.Set(panel, button, TestGame.DispatcherButton(root, button));
            }
            foreach (string label in new string[] { "versionLabel", "bgmLabel", "sfxLabel", "titleLabel", "tutorialLabel" }) {
                TestGame.Set(panel, label, TestGame.Widget<UILabel>(root, label));
            }
            Slider(panel, "sfxSlider", "OnSFXSliderChange");
            Slider(panel, "bgmSlider", "OnBGMSliderChange");

            LanguageButtonControl picker = root.AddComponent<LanguageButtonControl>();
            languageButtons = new GameObject[7];
            UIButtonEventDispatcher[] dispatchers = new UIButtonEventDispatcher[7];
            // The buttons sit 100 units apart along x, so button i is at x = 100 × i, and each has
            // a Label child for its language name.
            for (int i = 0; i < 7; i++) {
                languageButtons[i] = TestGame.DispatcherButton(root, "Language" + i);
                languageButtons[i].transform.localPosition = new Vector3(100f * i, 0f, 0f);
                TestGame.Widget<UILabel>(languageButtons[i], "Label");
                dispatchers[i] = languageButtons[i].GetComponent<UIButtonEventDispatcher>();
            }
            // The picker receives the dispatchers in button order, so index 0 is English, 1 is
            // French and 6 is Chinese.
            TestGame.Set(picker, "langButtonDispatchers", dispatchers);
            languageBar = TestGame.Widget<UISprite>(root, "Bar");
            TestGame.Set(picker, "currentLangBar", languageBar);
            root.SetActive(true);
        };
        TestGame.Load("Options");
    }

    /// <summary>
    /// Both volume sliders have 6 steps (0, 0.2, up to 1) and report changes to the named
    /// OptionPanel method.
    /// </summary>
    private static void Slider(OptionPanel panel, string name, string function) {
        UISlider slider = TestGame.Widget<UISlider>(panel.gameObject, name);
        slider.numberOfSteps = 6;
        slider.eventReceiver = panel.gameObject;
        slider.functionName = function;
        TestGame.Set(panel, name, slider);
    }

    /// <summary>
    /// Finds by name, so it returns the label of the first object with that name.
    /// </summary>
    private static string Label(string name) {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    [Fact]
    public void OpensLocalizedWithTheVersionAndTheSavedVolumes() {
        TestGame.Start();
        // The 0.6 saved before opening shows on the SFX slider, while the music slider shows 1.
        Manager.UserProfileManager.SoundEffectVolume = 0.6f;
        OpenOptions();
        Assert.Equal(0.6f, GameObject.Find("sfxSlider").GetComponent<UISlider>().sliderValue, 3);
        Assert.Equal(1f, GameObject.Find("bgmSlider").GetComponent<UISlider>().sliderValue, 3);
        // The labels are filled from English localization and the version label shows "v1.1.0
        // (G)".
        Assert.Equal("Options", Label("titleLabel"));
        Assert.Equal("How to play", Label("tutorialLabel"));
        Assert.Equal("Music", Label("bgmLabel"));
        Assert.Equal("Sound effects", Label("sfxLabel"));
        Assert.Equal("v1.1.0 (G)", Label("versionLabel"));
    }

    [Fact]
    public void SlidersAndStepsSaveAndApplyTheVolumesWithinBounds() {
        TestGame.Start();
        OpenOptions();
        GameObject panel = GameObject.Find("Options");
        SoundControl sound = Manager.Audio.SoundControl;
        // Moving the slider saves and applies at once, and the SFX source is given the "Warning"
        // clip at that volume.
        GameObject.Find("sfxSlider").GetComponent<UISlider>().sliderValue = 0.4f;
        Assert.Equal(0.4f, Manager.UserProfileManager.SoundEffectVolume, 3);
        Assert.Equal(0.4f, sound.SFXSource.volume, 3);
        Assert.Equal("Warning", sound.SFXSource.clip.name);

        // Each step moves 0.2: 0.4 to 0.2 to 0; the third decrease stays at 0 rather than going
        // below.
        panel.SendMessage("SFXdecrease");
        panel.SendMessage("SFXdecrease");
        Assert.Equal(0f, Manager.UserProfileManager.SoundEffectVolume, 3);
        panel.SendMessage("SFXdecrease");
        Assert.Equal(0f, GameObject.Find("sfxSlider").GetComponent<UISlider>().sliderValue, 3);

        // Music is already at 1, so increasing leaves it at 1, and one decrease gives 0.8, which
        // the music source also receives.
        panel.SendMessage("BGMincrease");
        Assert.Equal(1f, Manager.UserProfileManager.BackgroundMusicVolume, 3);
        panel.SendMessage("BGMdecrease");
        Assert.Equal(0.8f, Manager.UserProfileManager.BackgroundMusicVolume, 3);
        Assert.Equal(0.8f, sound.BGMSource.volume, 3);
        panel.SendMessage("SFXincrease");
        // The SFX increase from 0 gives 0.2, found in PlayerPrefs under "SoundEffectVolume", so
        // each change is persisted.
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("SoundEffectVolume"), 3);
    }

    [Fact]
    public void HowToPlayStartsTheTutorialInPve() {
        TestGame.Start();
        OpenOptions();
        // The mode is set to PVP after opening so the test can see the tutorial button switch it
        // to PVE.
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
        UICamera.Click(GameObject.Find("tutorialButton"));
        // Two seconds give the scene time to change to InGame.
        TestGame.Run(2f);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        Assert.True(Manager.UserProfileManager.ActiveTutorial);
        Assert.Equal(GamePlayMode.PVE, Manager.UserProfileManager.GetSelectedProfile().GameMode);
    }

    [Fact]
    public void CustomerSupportAndBackAndEscape() {
        TestGame.Start();
        OpenOptions();
        UICamera.Click(GameObject.Find("csButton"));
        // The customer support button reports the same "customersupport" event as
        // ShowCustomerSupport.
        Assert.Contains("customersupport", Muneris.Appevent.AppEvents.Reported);

        TestGame.EscapeClosesAPopupThenLeaves("Options", "Title");

        // Escape has left the scene, so Options is loaded again to check that the back button also
        // goes to Title.
        TestGame.Load("Options");
        UICamera.Click(GameObject.Find("backButton"));
        TestGame.Run(2f);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LanguagePickerShowsEachLanguageInItsOwnFontAndSwitches() {
        TestGame.Start();
        OpenOptions();
        // Each button names its language in that language and in its own font, French using
        // "ThorTxt_Small_fr".
        Assert.Equal("English", languageButtons[0].GetComponentInChildren<UILabel>().text);
        Assert.Equal("Français", languageButtons[1].GetComponentInChildren<UILabel>().text);
        Assert.Equal("ThorTxt_Small_fr", languageButtons[1].GetComponentInChildren<UILabel>().font.name);
        Assert.Equal("中文", languageButtons[6].GetComponentInChildren<UILabel>().text);
        // With English selected the bar sits under button 0, at x 0 and y -40.
        Assert.Equal(new Vector3(0f, -40f, 0f), languageBar.cachedTransform.localPosition);

        // Picking French saves it, switches Localization and relabels the scene; the bar moves to
        // x 100, under button 1.
        UICamera.Click(languageButtons[1]);
        TestGame.Run(2f);
        Assert.Equal(GameLanguage.French, Manager.UserProfileManager.CurrentLanguage);
        Assert.Equal("French", Localization.instance.currentLanguage);
        Assert.Equal("Comment jouer", Label("tutorialLabel"));
        Assert.Equal(new Vector3(100f, -40f, 0f), languageBar.cachedTransform.localPosition);

        // Clicking the language already selected loads no scene, which the sceneLoaded counter
        // confirms by staying at 0.
        int loads = 0;
        SceneManager.sceneLoaded += delegate(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode) { loads++; };
        UICamera.Click(languageButtons[1]);
        TestGame.Run(2f);
        Assert.Equal(0, loads);

        // After a restart the localization still resolves to French, so the choice was saved.
        TestGame.Restart();
        Assert.Equal("Comment jouer", Localization.instance.Get("txt_HowToPlay"));
    }
}
