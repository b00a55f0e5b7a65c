/*
 * The lobby's Facebook login button, which the lobby keeps hidden.
 */
using UnityEngine;

public class LoginFacebookButton : LobbyButton {
}
