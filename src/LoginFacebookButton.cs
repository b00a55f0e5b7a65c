/*
 * The lobby's Facebook login button, which the lobby keeps hidden.
 */
using UnityEngine;

public class LoginFacebookButton : MonoBehaviour {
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
}
