/*
 * A back button for the lobby, which Android's Escape key also triggers when no popup is open.
 * Inside a room or in FakePVP it leaves the room and returns to the list; otherwise it disconnects
 * or creates a room, depending on PVPAutoLogin, and exits to map selection.
 */
using AlvaVo.LegacyMethods;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

public class LobbyBackButton : MonoBehaviour
{
	[SerializeField]
	private Lobby lobby;

	private bool isVisible;
	public bool Visible {
		get { return isVisible; }
		set {
			// Unity makes a destroyed component compare equal to null, so this skips the
			// GameObject once it is destroyed but still records the value.
			if (this != null) {
				gameObject.SetActiveRecursivelyLegacy(value);
			}
			isVisible = value;
		}
	}

	private void Update()
	{
		if (Application.platform == RuntimePlatform.Android &&
			Input.GetKeyUp(KeyCode.Escape) &&
			Manager.PopupManager.NumOfPopupOnTop() == 0) {
			OnClick();
		}
	}

	public void SetupButton(bool isReady)
	{
	}

	// Button onClick
	public void OnClick()
	{
		if (Manager.SceneManager.CurrentScene == Scene.Lobby) {
			if (Manager.PhotonNetworkManager.State == ClientState.Joined ||
			    Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP) {
				Manager.PhotonNetworkManager.LeaveRoom();
				lobby.PressLeaveRoomButton();
			} else {
				Debug.Log(Manager.PhotonNetworkManager.State);
				if (Manager.UserProfileManager.PVPAutoLogin) {
					Manager.PhotonNetworkManager.Disconnect();
				} else {
					Manager.NetworkEventManager.CreateRoom();
				}
				lobby.ExitLobby();
			}
		}
	}
}
