/*
 * The ready page's Start button, which only the room's host sees.
 */
using UnityEngine;

public class StartButton : MonoBehaviour {
    private Lobby lobby;

    private bool isVisible;
    public bool Visible {
        get { return isVisible; }
        set {
            gameObject.SetActive(value);
            isVisible = value;
        }
    }

    public void SetupButton(Lobby lobby) {
        this.lobby = lobby;
    }

    public void OnClick() {
        lobby.PressStartButton();
    }
}
