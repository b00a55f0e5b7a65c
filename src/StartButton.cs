/*
 * The ready page's Start button, which only the room's host sees.
 */
using UnityEngine;

public class StartButton : LobbyButton {
    public void OnClick() {
        lobby.PressStartButton();
    }
}
