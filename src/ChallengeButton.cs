/*
 * Runs the lobby's challenge button. A click first checks the lobby's connection state, then shows
 * a caution popup and keeps its ticket so Update can close it on Escape. HandleNetworkEvent and
 * PressChallengePopup end a pending challenge: they hide the popup, unsubscribe from network
 * events and clear the lobby's pending-room flag. On time-out an enemy profile is made, the mode
 * becomes FakePVP and the start button is shown.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using ExitGames.Client.Photon.LoadBalancing;
using AlvaVo.LegacyMethods;

public class ChallengeButton : MonoBehaviour {
	
	[SerializeField]
	private UISprite 			backgoundImage;
	
	[SerializeField]
	private UILabel				labelText;
	
	private Lobby				lobby;
	
	/// <summary>
	/// Ticket of the popup currently shown; 0 means no popup is open.
	/// </summary>
	private int					popupTicket = 0;
	
	/// <summary>
	/// True while the open popup is the warning from OnClick. In that case Escape only hides it and
	/// skips the close path that leaves the room.
	/// </summary>
	private bool				isWarning = false;

	private bool				isVisible = true;
	
	public bool Visible {
		get {
			return isVisible;
		}
		set {
			if (this.gameObject != null)
				this.gameObject.SetActive(value);
			backgoundImage.enabled 	= value;
			labelText.enabled		= value;
			
			isVisible = value;
		}
	}

	public void SetupButton(Lobby lobby) {
		this.lobby 				= lobby;
	}
	
	void Update() {
		if (popupTicket != 0) {
			if (Input.GetKeyUp(KeyCode.Escape)) {
				Manager.PopupManager.HidePopup(popupTicket);
				popupTicket = 0;
				
				if (!isWarning)
				{
					PressChallengePopup(PopupResponse.Close);
				}
			}
		}
	}

	public void OnClick() {
		if (!lobby.CheckValidConnectionState())
			return;
		
		Localization localization = Localization.instance;
		
		Hashtable popupData = new Hashtable();
		popupData.Add("PopupIcon", "icon_caution");
		popupData.Add("Title", 					" ");
		popupData.Add("Message",				localization.Get("txt_RemindFBLogin"));
		popupData.Add("OKButtonLabel",			localization.Get("txt_Back"));
		popupData.Add("CloseButtonVisible",		"false");
        
		// Popup definition id passed as a string; popupData supplies its icon and texts.
		string popupId = 1.ToString();
		Definition def = new Definition(popupId);
		def.AttributeMap = popupData;
		
		isWarning = true;
		popupTicket = Manager.PopupManager.ShowPopup(PopupType.Lobby, null, null, def).showTicket;
	}
	
	public void HandleNetworkEvent(PhotonNetworkEvent e, object data) {
		// && binds tighter than ||, so the popup closes either when the room is joined with two
		// players or, on its own, when the lobby is no longer shown.
		if (Manager.PhotonNetworkManager.State == ClientState.Joined && Manager.PhotonNetworkManager.CurrentRoom.Players.Count == 2
		    || !lobby.showLobby) {
			Manager.PopupManager.HidePopup(popupTicket);
			popupTicket = 0;
			Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
			lobby.PendingCreateRoom = false;
		}
	}

	private void PressChallengePopup(PopupResponse response) {
		switch(response) {
		case PopupResponse.Confirm:
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
			
			// The room is left only if one exists, because a close can come before any room was
			// made.
			if (Manager.PhotonNetworkManager.CurrentRoom != null) {
				Manager.PhotonNetworkManager.LeaveRoom();
			}

			lobby.PendingCreateRoom = false;

			popupTicket = 0;
			break;
		case PopupResponse.Timesup:
			Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;

			lobby.PendingCreateRoom = false;
			
			Manager.PopupManager.HidePopup(popupTicket);
			popupTicket = 0;
			
			// No opponent arrived in time, so a generated enemy profile is set before the start
			// button is shown.
			Manager.UserProfileManager.EnemyProfile = new PVPProfile(true, true);
			Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.FakePVP;
			
			lobby.ShowLobby(false);
			lobby.StartButton.Visible 		= true;	
			break;
		}
	}
}
