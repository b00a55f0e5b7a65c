/*
 * What the lobby's own buttons share: the lobby they report to, and Visible, which shows or hides
 * the button's object.
 */
using UnityEngine;

public class LobbyButton : MonoBehaviour {
    protected Lobby lobby;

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
}
