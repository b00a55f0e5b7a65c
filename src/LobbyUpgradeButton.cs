/*
 * The lobby's Upgrade button: the upgrade screen, from which Back returns to the lobby.
 */
using UnityEngine;

public class LobbyUpgradeButton : MonoBehaviour {
    private bool isVisible;
    public bool Visible {
        get { return isVisible; }
        set {
            gameObject.SetActive(value);
            isVisible = value;
        }
    }

    public void OnClick() {
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
    }
}
