/*
 * Continue and Back: SceneManager's routing by scene, game mode, tutorial and dungeon, and the
 * Continue button's own routing.
 */
using UnityEngine;
using Xunit;

public class RoutingTests {
    /// <summary>
    /// Selects which press a case makes: SceneManager's Continue, SceneManager's Back, or a
    /// ContinueButton's own OnClick.
    /// </summary>
    public const int Continue = 0, Back = 1, Button = 2;

    /// <summary>
    /// Each row gives the scene loaded, the press, the mode, the dungeon, the tutorial flag, the
    /// hero and the scene expected after 2 s. For example, Profile Continue leads to InGame before
    /// the tutorial is passed and to Map after it. From Profile, the button without the tutorial
    /// picks a scene by hero.
    /// </summary>
    [Theory]
    [InlineData("Profile", Continue, GamePlayMode.PVE, 1, false, "Hero1", "InGame")]
    [InlineData("Profile", Continue, GamePlayMode.PVE, 1, true, "Hero1", "Map")]
    [InlineData("Map", Continue, GamePlayMode.PVP, 1, true, "Hero1", "Upgrade")]
    [InlineData("Map", Continue, GamePlayMode.PVP, -10, true, "Hero1", "SelectMenu")]
    [InlineData("Upgrade", Continue, GamePlayMode.PVE, 1, true, "Hero1", "SelectMenu")]
    [InlineData("SelectMenu", Continue, GamePlayMode.PVE, 1, true, "Hero1", "InGame")]
    [InlineData("SelectMenu", Continue, GamePlayMode.PVP, 1, true, "Hero1", "Lobby")]
    [InlineData("Ending", Continue, GamePlayMode.PVE, 1, true, "Hero1", "Map")]
    [InlineData("Title", Continue, GamePlayMode.PVE, 1, true, "Hero1", "Title")]
    [InlineData("Profile", Back, GamePlayMode.PVE, 1, true, "Hero1", "Title")]
    [InlineData("Map", Back, GamePlayMode.PVE, 1, true, "Hero1", "Profile")]
    [InlineData("Lobby", Back, GamePlayMode.PVP, 1, true, "Hero1", "Map")]
    [InlineData("Upgrade", Back, GamePlayMode.PVE, 1, true, "Hero1", "Map")]
    [InlineData("Upgrade", Back, GamePlayMode.PVP, 1, true, "Hero1", "Lobby")]
    [InlineData("SelectMenu", Back, GamePlayMode.PVE, 1, true, "Hero1", "Upgrade")]
    [InlineData("SelectMenu", Back, GamePlayMode.PVE, -10, true, "Hero1", "Map")]
    [InlineData("SelectMenu", Back, GamePlayMode.PVP, 1, true, "Hero1", "Upgrade")]
    [InlineData("Options", Back, GamePlayMode.PVE, 1, true, "Hero1", "Title")]
    [InlineData("Ending", Back, GamePlayMode.PVE, 1, true, "Hero1", "Map")]
    [InlineData("Profile", Button, GamePlayMode.PVE, 1, true, "Hero1", "Map")]
    [InlineData("Profile", Button, GamePlayMode.PVE, 1, false, "Hero1", "OP_garfield")]
    [InlineData("Profile", Button, GamePlayMode.PVE, 1, false, "Hero2", "OP_odie")]
    [InlineData("Profile", Button, GamePlayMode.PVE, 1, false, "Hero3", "OP_nermal")]
    [InlineData("Map", Button, GamePlayMode.PVP, -10, true, "Hero1", "Upgrade")]
    [InlineData("Upgrade", Button, GamePlayMode.PVE, 1, true, "Hero1", "SelectMenu")]
    [InlineData("Ending", Button, GamePlayMode.PVE, 1, true, "Hero1", "Map")]
    public void RoutesFromEachScreen(string from, int press, GamePlayMode mode, int dungeon, bool passedTutorial, string hero, string expected) {
        TestGame.Start();
        // The profile is set before the scene loads, so the scene and the routing both see these
        // values.
        Manager.UserProfileManager.SetSelectedHero(hero);
        Manager.UserProfileManager.isPassedTutorial = passedTutorial;
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        profile.GameMode = mode;
        profile.CurrentDungeon = dungeon;
        TestGame.Load(from);

        if (press == Continue) {
            Manager.SceneManager.OnClickContinue();
        } else if (press == Back) {
            Manager.SceneManager.OnClickBack();
        } else {
            // The ContinueButton sits on a bare GameObject and OnClick is called directly, with no
            // click through UICamera.
            new GameObject("Continue").AddComponent<ContinueButton>().OnClick();
        }
        TestGame.Run(2f);

        Assert.Equal(expected, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Leaving Map by Continue or the button sets GameMode back to PVE; every such row starts
        // in PVP, so the assert shows the change.
        if (from == "Map" && press != Back) {
            Assert.Equal(GamePlayMode.PVE, profile.GameMode);
        }
    }
}
