/*
 * Moves to the next scene depending on the current one. From the profile screen it goes to map
 * selection once the tutorial is passed, otherwise to the opening scene of the selected hero. From
 * map selection it sets PVE mode and opens the upgrade menu; from the upgrade menu it reloads the
 * PVP profile and opens the selection menu; from the ending it returns to map selection.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {
    public virtual void OnClick() {
        if (Manager.SceneManager.CurrentScene == Scene.UserProfile) {
            if (Manager.UserProfileManager.isPassedTutorial) {
                Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
            } else {
                // A hero key other than Hero1 to Hero3 loads no scene.
                string selectedHero = Manager.UserProfileManager.GetSelectedHero();
                if (selectedHero == "Hero1") {
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero1);
                } else if (selectedHero == "Hero2") {
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero2);
                } else if (selectedHero == "Hero3") {
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero3);
                }
            }
        } else if (Manager.SceneManager.CurrentScene == Scene.MapSelection) {
            // The GameMode set here is what PurchaseItem puts into its event name.
            Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
        } else if (Manager.SceneManager.CurrentScene == Scene.UpgradeMenu) {
            Manager.UserProfileManager.ReloadPVPProfile();
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
        } else if (Manager.SceneManager.CurrentScene == Scene.Ending) {
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
        }
    }
}
