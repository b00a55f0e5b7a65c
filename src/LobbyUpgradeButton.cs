/*
 * The lobby's Upgrade button: the upgrade screen, from which Back returns to the lobby.
 */
using UnityEngine;

public class LobbyUpgradeButton : LobbyButton {
    public void OnClick() {
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
    }
}
