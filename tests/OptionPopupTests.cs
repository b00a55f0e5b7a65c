/*
 * The options popup: it shows the saved volumes, auto-login and language, saves the edits when it
 * closes, and restores the settings after asking.
 */
using UnityEngine;
using Xunit;

public class OptionPopupTests {
    /// <summary>
    /// The opened popup instance, set by OpenOptionPopup; the tests look up its widgets by name
    /// under it.
    /// </summary>
    private GameObject popup;

    /// <summary>
    /// Builds the option popup prefab in code, then loads a "Title" scene with a PopupRoot holding
    /// it and a message popup, shows it by the Option popup type number and runs 0.5 seconds before
    /// the tests inspect it.
    /// </summary>
    private void OpenOptionPopup() {
        GameObject go = new GameObject("OptionPopup");
        // The GameObject stays inactive while its fields are wired through TestGame.Set, so Unity
        // does not call Awake on its components before the fields are set.
        go.SetActive(false);
        go.AddComponent<UIPanel>();
        OptionPopup prefab = go.AddComponent<OptionPopup>();
        TestGame.Set(prefab, "screenPlane", TestGame.Widget<UISprite>(go, "ScreenPlane"));
        UIPopupListAdv languages = TestGame.Widget<UIPopupListAdv>(go, "Languages");
        // Language choices are sent to OnLanguageChange on the popup object.
        languages.eventReceiver = go;
        languages.functionName = "OnLanguageChange";
        TestGame.Set(prefab, "languagePopupList", languages);
        TestGame.Set(prefab, "tutorialButton", TestGame.Widget<UIEnhancedImageButton>(go, "Tutorial"));
        UIImageButton thumb = TestGame.Widget<UIImageButton>(go, "AutoLoginThumb");
        // The thumb gets a sprite as its target so it has something to show.
        thumb.target = thumb.gameObject.AddComponent<UISprite>();
        TestGame.Set(prefab, "autoLoginThumb", thumb);
        // The auto-login slider has 2 steps, so it is either 0 or 1; the volume sliders have 6
        // steps, which is 0 to 1 in 0.2 increments.
        TestGame.Set(prefab, "autoLoginSlider", Slider(go, "AutoLogin", "AutoLoginChange", 2));
        TestGame.Set(prefab, "sfxSlider", Slider(go, "SFX", "OnSFXChange", 6));
        TestGame.Set(prefab, "bgmSlider", Slider(go, "BGM", "OnBGMChange", 6));
        TestGame.Set(prefab, "versionLabel", TestGame.Widget<UILabel>(go, "Version"));
        // Clicking this button goes through PopupClose to the popup controller, which is where the
        // edits are saved.
        GameObject close = ManagerPrefab.Child(go, "closeButton");
        close.AddComponent<BoxCollider>();
        close.AddComponent<PopupClose>().popController = prefab;
        EngineHost.MakePrefab(go);

        // This message popup serves as the question that restore asks before it acts.
        MessagePopup question = TestGame.MessagePopupPrefab(PopupType.Massage);
        TestGame.Scenes["Title"] = delegate { TestGame.PopupRoot(prefab, question); };
        TestGame.Load("Title");
        popup = Manager.PopupManager.ShowPopup(null, new Definition(((int)PopupType.Option).ToString())).gameObject;
        TestGame.Run(0.5f);
    }

    /// <summary>
    /// Makes a stepped slider that sends its changes to the named method on the parent, using a new
    /// "Thumb" child as its thumb.
    /// </summary>
    private static UISlider Slider(GameObject parent, string name, string function, int steps) {
        UISlider slider = TestGame.Widget<UISlider>(parent, name);
        slider.eventReceiver = parent;
        slider.functionName = function;
        slider.numberOfSteps = steps;
        slider.thumb = ManagerPrefab.Child(slider.gameObject, "Thumb").transform;
        return slider;
    }

    private UISlider SliderOf(string name) {
        return TestGame.Find(popup, name).GetComponent<UISlider>();
    }

    [Fact]
    public void ShowsTheSettingsAndSavesTheEditsOnClose() {
        TestGame.Start();
        Manager.UserProfileManager.SoundEffectVolume = 0.4f;
        OpenOptionPopup();
        // The saved 0.4 is shown, and auto-login and language show their started values: on and
        // English.
        Assert.Equal(0.4f, SliderOf("SFX").sliderValue, 3);
        Assert.Equal(1f, SliderOf("AutoLogin").sliderValue);
        Assert.Equal("English", TestGame.Find(popup, "Languages").GetComponent<UIPopupListAdv>().selection);
        Assert.Equal("v1.1.0 (G)", TestGame.Find(popup, "Version").GetComponent<UILabel>().text);

        // Edits made while open are not saved yet: the music volume stays at 1 until close is
        // clicked, then 0.6 and French are saved while the untouched values keep theirs.
        SliderOf("BGM").sliderValue = 0.6f;
        TestGame.Find(popup, "Languages").GetComponent<UIPopupListAdv>().selection = "French";
        Assert.Equal(1f, Manager.UserProfileManager.BackgroundMusicVolume);
        UICamera.Click(TestGame.Find(popup, "closeButton"));
        Assert.Equal(0.6f, Manager.UserProfileManager.BackgroundMusicVolume, 3);
        Assert.Equal(0.4f, Manager.UserProfileManager.SoundEffectVolume, 3);
        Assert.True(Manager.UserProfileManager.PVPAutoLogin);
        Assert.Equal(GameLanguage.French, Manager.UserProfileManager.CurrentLanguage);
    }

    [Fact]
    public void TurningAutoLoginOffLogsOutOnClose() {
        TestGame.Start();
        // The player is put into the lobby first, so the test can see that closing with auto-login
        // off disconnects it.
        Manager.PhotonNetworkManager.ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", "Me");
        OpenOptionPopup();
        Assert.Equal(ExitGames.Client.Photon.LoadBalancing.ClientState.JoinedLobby, Manager.PhotonNetworkManager.State);
        SliderOf("AutoLogin").sliderValue = 0f;
        UICamera.Click(TestGame.Find(popup, "closeButton"));
        // Runs 0.5 seconds so the close and the logout finish before the state is checked.
        TestGame.Run(0.5f);
        Assert.False(Manager.UserProfileManager.PVPAutoLogin);
        Assert.Equal(ExitGames.Client.Photon.LoadBalancing.ClientState.Disconnected, Manager.PhotonNetworkManager.State);
    }

    [Fact]
    public void RestoreAsksThenRestoresTheSettings() {
        TestGame.Start();
        Manager.UserProfileManager.SoundEffectVolume = 0.2f;
        Manager.UserProfileManager.PVPAutoLogin = false;
        OpenOptionPopup();
        // The restore request only opens the question popup; the 0.2 volume stays until its
        // okButton is clicked.
        popup.SendMessage("ResetDatePressed");
        TestGame.Run(0.5f);
        Assert.Equal(0.2f, Manager.UserProfileManager.SoundEffectVolume, 3);
        UICamera.Click(TestGame.Find(GameObject.Find("MessagePopup(Clone)"), "okButton"));
        // After confirming, the volume and auto-login go back to 1 and on, and the open popup's
        // sliders are refreshed to match.
        Assert.Equal(1f, Manager.UserProfileManager.SoundEffectVolume);
        Assert.True(Manager.UserProfileManager.PVPAutoLogin);
        Assert.Equal(1f, SliderOf("SFX").sliderValue);
        Assert.Equal(1f, SliderOf("AutoLogin").sliderValue);
    }
}
