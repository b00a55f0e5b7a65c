/*
 * Join button on a friend list item. SetupButton either arms it for a named room or, when the room
 * name is null, shows it as a disabled playing marker. A click needs a valid connection and enough
 * PVP points. It then shows a joining popup, subscribes to network events, asks to join the room
 * and hides the friend list. HandleNetworkEvent closes the popup once the room holds two players,
 * or shows an error if the join failed; closing the popup leaves the room.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using ExitGames.Client.Photon.LoadBalancing;
using AlvaVo.LegacyMethods;

public class JoinButton : MonoBehaviour {
	
	[SerializeField]
	private UISprite 			backgoundImage;
	
	[SerializeField]
	private UILabel				labelText;
	
    [SerializeField]
	private UIButton button;
	
	/// <summary>
	/// Set when the button marks a room that is already playing; OnClick then returns at once.
	/// </summary>
	private bool				disable = false;
	
	private Lobby				lobby;
	
	private string				roomName;
	
	private int					popupTicket = 0;

	private bool isVisible = false;


	public bool Visible {
		get {
			return isVisible;
		}
		set {
			this.gameObject.SetActive(value);
			backgoundImage.enabled 	= value;
			labelText.enabled		= value;
			
			isVisible = value;
		}
	}

    public void SetupButton(Lobby lobby, string roomName) {
        // A null room name selects the disabled case. lobby and roomName are stored only in the
        // join branch, and OnClick returns on disable before reading them.
        if (roomName != null) {
            this.lobby = lobby;
            this.disable = false;
            this.labelText.text = Localization.instance.Get("txt_Join");
            this.roomName = roomName;
            // Color takes channels from 0 to 1, so each 0 to 255 value is divided by 255.
            this.button.tweenTarget.GetComponent<UISprite>().color = new Color((float)34 / 255, (float)192 / 255, (float)66 / 255);
            this.Visible = true;
        } else {
            this.disable = true;
            this.labelText.text = Localization.instance.Get("txt_Playing");
            this.button.tweenTarget.GetComponent<UISprite>().color = new Color((float)255 / 255, (float)51 / 255, (float)51 / 255);
            EnableButtonEffect(false);
            this.Visible = true;
        }
    }
    /// <summary>
    /// Turns the press scale and offset effects on or off; a missing component is skipped.
    /// </summary>
    private void EnableButtonEffect(bool enable)
    {
        UIButtonScale buttonScale = GetComponent<UIButtonScale>();
        if (buttonScale != null)
            buttonScale.enabled = enable;
        UIButtonOffset buttonOffset = GetComponent<UIButtonOffset>();
        if (buttonOffset != null)
            buttonOffset.enabled = enable;
    }

	public void OnClick() {
		if (disable)
			return;
		if (!lobby.CheckValidConnectionState())
			return;

		// Without enough PVP points the lobby shows its own error popup and no join is tried.
		if (Manager.UserProfileManager.EnoughPvpPoint()) {
			Localization localization = Localization.instance;
			
			Hashtable popupData = new Hashtable();
			popupData.Add("Title", 					" ");
			popupData.Add("Message",				localization.Get("txt_JoinFriendsGame"));
			popupData.Add("OKButtonVisible",		"False");
			popupData.Add("CloseButtonVisible",		"True");
			popupData.Add("CancelButtonVisible",	"False");
			
			string popupId = 5.ToString();
			Definition def = new Definition(popupId);
			def.AttributeMap = popupData;
			
			popupTicket = Manager.PopupManager.ShowPopup(PopupType.Lobby, PressJoiningPopup, null, def).showTicket;
			
			// The handler is subscribed before JoinRoom, so it is already attached when events
			// from the join arrive.
			Manager.PhotonNetworkManager.EventHandler += HandleNetworkEvent;
			
			Manager.PhotonNetworkManager.JoinRoom(roomName);

			lobby.FriendList.HideFriendList();

			// The lobby gets the room name before PressJoinButton runs.
			lobby.JoiningRoomName = roomName;
			lobby.PressJoinButton();
		
		} else{
			
			lobby.ShowPvpPointNotEnoughErrorPoup();
		}
	}
	
	public void HandleNetworkEvent(PhotonNetworkEvent e, object data) {
		Debug.Log("****** " + e + " " + Manager.PhotonNetworkManager.State);
		// Success is judged by the Joined state with two players, not by any one event, so the
		// first event after the second player enters closes the popup.
		if (Manager.PhotonNetworkManager.State == ClientState.Joined && Manager.PhotonNetworkManager.CurrentRoom.Players.Count == 2) {
			Manager.PopupManager.HidePopup(popupTicket);
			Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
		}
		else if (e == PhotonNetworkEvent.JoinRoomFailed) {
			Manager.PopupManager.HidePopup(popupTicket);
			Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
			
			lobby.ShowJoinRoomErrorPoup();
		}
	}
	
	private void PressJoiningPopup(PopupResponse response) {
		switch(response) {
		case PopupResponse.Confirm:
			break;
		case PopupResponse.Cancel:
			break;
		// Closing the popup cancels the wait: it unsubscribes, leaves the room and hides the
		// friend list.
		case PopupResponse.Close:
			Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
			Manager.PhotonNetworkManager.LeaveRoom();
			lobby.FriendList.HideFriendList();
			break;
		}
	}
}
