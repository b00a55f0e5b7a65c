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

    private Dictionary<string, UserProfile> profiles = new Dictionary<string, UserProfile>();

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
    }

    public UserProfile GetSelectedProfile() {
        string heroKey = GetSelectedHero();
        if (!profiles.ContainsKey(heroKey)) {
            profiles[heroKey] = new UserProfile(this, heroKey);
        }
        return profiles[heroKey];
    }

    public void RestoreDefaultProfile(string heroKey) {
        if (!profiles.ContainsKey(heroKey)) {
            profiles[heroKey] = new UserProfile(this, heroKey);
        }
        profiles[heroKey].RestoreDefault();
    }

    /// <summary>
    /// The game settings of a new player: the starting gems, the tutorial not passed, and Hero1
    /// selected.
    /// </summary>
    public void RestoreGameConfig() {
        AddKeyPairConfig("GemTotal", Manager.GameConfig.GetDefinitionByInternalKey("Default").GetAttributeValue("startGems"));
        isPassedTutorial = false;
        SetSelectedHero("Hero1");
        foreach (UserProfile profile in profiles.Values) {
            profile.ReloadUserProfile();
        }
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
