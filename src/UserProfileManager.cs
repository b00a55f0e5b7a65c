/*
 * Keeps the player's saved data in PlayerPrefs: the three hero profiles Hero1 to Hero3, which one
 * is selected ("SelectedHero", whose absence marks a first launch), the game settings, and the
 * key-pair config that the profiles and UpgradeManager read and write. Every change is saved at
 * once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserProfileManager : MonoBehaviour {
    private const string KEY_SELECTED_HERO = "SelectedHero";
    private const string KEY_PASSED_TUTORIAL = "PassedTutorial";

    private const string KEY_SFX_VOLUME = "SoundEffectVolume";
    private const string KEY_BGM_VOLUME = "BackgroundMusicVolume";
    private const string KEY_LANGUAGE = "CurrentLanguage";
    private const string KEY_ACTIVE_TUTORIAL = "ActiveTutorial";
    private const string KEY_WELCOME_GIFT = "ReceivedWelcomeGift";

    /// <summary>
    /// The one profile handed out; it follows the selected hero, so a caller that keeps it reads
    /// and writes whichever hero is selected.
    /// </summary>
    private UserProfile selectedProfile;

    /// <summary>
    /// Localization starts in the saved language.
    /// </summary>
    public void Awake() {
        Localization.instance.currentLanguage = System.Enum.GetName(typeof(GameLanguage), CurrentLanguage);
    }

    public float SoundEffectVolume {
        get { return PlayerPrefs.GetFloat(KEY_SFX_VOLUME, 1f); }
        set { PlayerPrefs.SetFloat(KEY_SFX_VOLUME, value); PlayerPrefs.Save(); }
    }

    public float BackgroundMusicVolume {
        get { return PlayerPrefs.GetFloat(KEY_BGM_VOLUME, 1f); }
        set { PlayerPrefs.SetFloat(KEY_BGM_VOLUME, value); PlayerPrefs.Save(); }
    }

    public GameLanguage CurrentLanguage {
        get { return (GameLanguage)PlayerPrefs.GetInt(KEY_LANGUAGE, 0); }
        set { PlayerPrefs.SetInt(KEY_LANGUAGE, (int)value); PlayerPrefs.Save(); }
    }

    /// <summary>
    /// Asks the game scene to play the tutorial.
    /// </summary>
    public bool ActiveTutorial {
        get { return PlayerPrefs.GetInt(KEY_ACTIVE_TUTORIAL, 0) == 1; }
        set { PlayerPrefs.SetInt(KEY_ACTIVE_TUTORIAL, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool ReceivedWelcomeGift {
        get { return PlayerPrefs.GetInt(KEY_WELCOME_GIFT, 0) == 1; }
        set { PlayerPrefs.SetInt(KEY_WELCOME_GIFT, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public bool isPassedTutorial {
        get { return PlayerPrefs.GetInt(KEY_PASSED_TUTORIAL, 0) == 1; }
        set { PlayerPrefs.SetInt(KEY_PASSED_TUTORIAL, value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public string GetSelectedHero() {
        return PlayerPrefs.GetString(KEY_SELECTED_HERO, "Hero1");
    }

    public void SetSelectedHero(string heroKey) {
        PlayerPrefs.SetString(KEY_SELECTED_HERO, heroKey);
        PlayerPrefs.Save();
        if (selectedProfile != null) {
            selectedProfile.SwitchHero(heroKey);
        }
    }

    public UserProfile GetSelectedProfile() {
        if (selectedProfile == null) {
            selectedProfile = new UserProfile(this, GetSelectedHero());
        }
        return selectedProfile;
    }

    public void RestoreDefaultProfile(string heroKey) {
        new UserProfile(this, heroKey).RestoreDefault();
        if (selectedProfile != null && selectedProfile.HeroKey == heroKey) {
            selectedProfile.ReloadUserProfile();
        }
    }

    /// <summary>
    /// The game settings of a new player: the starting gems, the tutorial not passed, no welcome
    /// gift yet, full volumes, English, and Hero1 selected.
    /// </summary>
    public void RestoreGameConfig() {
        AddKeyPairConfig("GemTotal", Manager.GameConfig.GetDefinitionByInternalKey("Default").GetAttributeValue("startGems"));
        isPassedTutorial = false;
        ActiveTutorial = false;
        ReceivedWelcomeGift = false;
        SoundEffectVolume = 1f;
        BackgroundMusicVolume = 1f;
        CurrentLanguage = GameLanguage.English;
        SetSelectedHero("Hero1");
    }

    /// <summary>
    /// Reads the selected hero's saved data again before a versus game.
    /// </summary>
    public void ReloadPVPProfile() {
        GetSelectedProfile().ReloadUserProfile();
    }

    public void AddKeyPairConfig(string key, string value) {
        PlayerPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    public string GetKeyPairConfig(string key) {
        return PlayerPrefs.GetString(key, string.Empty);
    }
}
