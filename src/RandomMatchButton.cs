/*
 * The lobby's Random match button: with a good connection and enough PvP points, it looks for any
 * open room.
 */
using UnityEngine;

public class RandomMatchButton : LobbyButton {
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
