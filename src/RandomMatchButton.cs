/*
 * The lobby's Random match button: with a good connection and enough PvP points, it looks for any
 * open room.
 */
using UnityEngine;

public class RandomMatchButton : MonoBehaviour {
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
        if (!lobby.CheckValidConnectionState()) {
            return;
        }
        if (!Manager.UserProfileManager.EnoughPvpPoint()) {
            lobby.ShowPvpPointNotEnoughErrorPoup();
            return;
        }
        lobby.PressRandomMatchButton();
    }
}
