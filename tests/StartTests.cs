/*
 * The start, and moving between scenes behind the loading screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests {
    [Fact]
    public void FirstLaunchRestoresDefaultsAndALaterOneKeepsProgress() {
        TestGame.Start();
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.Equal("Hero1", PlayerPrefs.GetString("SelectedHero"));
        Assert.Equal(500, Manager.UserProfileManager.GetSelectedProfile().Coins);
        Assert.Equal(10, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Manager.UpgradeManager.Purchase(BuyUnit.Coins, 100);

        TestGame.Restart();
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.Equal(400, Manager.UserProfileManager.GetSelectedProfile().Coins);
        // A relaunch must not leave a second Manager behind.
        Assert.Single(GameObject.FindObjectsOfType<Manager>());
    }

    [Fact]
    public void LoadingScreenFadesInOpensLoadingThenTheTargetAndFadesOut() {
        TestGame.Start();
        List<string> loaded = new List<string>();
        // The struct is written out in full because Scene here names the game's own enum.
        SceneManager.sceneLoaded += delegate(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode) { loaded.Add(scene.name); };
        GameObject plane = Manager.PanelManager.ScreenPlaneClone;

        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UserProfile);
        // After 0.2 s the screen plane is fading in towards alpha 1 while Title is still loaded.
        TestGame.Run(0.2f);
        Assert.True(plane.activeSelf);
        Assert.Equal("Title", SceneManager.GetActiveScene().name);
        Assert.True(Manager.PanelManager.TweenAlpha.to == 1f && Manager.PanelManager.TweenAlpha.enabled);

        TestGame.Run(2f);
        // Loading is entered first, then Profile, and the plane hides again once Profile is up.
        Assert.Equal(new string[] { "Loading", "Profile" }, loaded.ToArray());
        Assert.False(plane.activeSelf);
        Assert.Equal(Scene.UserProfile, Manager.SceneManager.CurrentScene);
        Assert.Equal(Scene.Title, Manager.SceneManager.LastScene);
    }
}
