/*
 * Lobby button that deactivates its own object tree on Start. When clicked while the lobby is
 * shown, it opens a caution popup with localized connect-failure texts, and the popup's response
 * callback takes no action for any response.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using AlvaVo.LegacyMethods;

public class InviteFriendButton : MonoBehaviour {
	
	[SerializeField]
	private Lobby			lobby;
	
	[SerializeField]
	private UILabel	  		labelText;
	
	private bool			isVisible;
	
	public bool	Visible {
		get { return isVisible; }
		// Visible toggles only this component's enabled flag, not the game object.
		set { 
			if(this != null) // to prevent gameobject destroyed.
				enabled = value;
			isVisible = value;
		}
	}

	public void Start() {
		ActiveRecursion.SetActiveRecursivelyLegacy(this.gameObject, false);
	}	
	
	public void OnEnable() {
    }
	
	public void OnDisable() {

	}

	/// <summary>
	/// Sets the label to the login or the invite text for the given button type.
	/// </summary>
	private void SwitchButton(ButtonType toButtonType) {
		Localization localization = Localization.instance;
		
		switch(toButtonType) {
		case ButtonType.Login:
				labelText.text = localization.Get("txt_LoginFacebook");
				break;
		case ButtonType.Invite:
				labelText.text = localization.Get("txt_InviteFriend");
				break;
		}
	}

	public void OnClick() {
        Debug.Log(gameObject.name + " clicked");

		Localization localization = Localization.instance;
		
		// Clicks are ignored while the lobby is hidden.
		if (!lobby.showLobby)
			return;
		
		Hashtable popupData = new Hashtable();
		popupData.Add("Title", 			localization.Get("txt_Facebook"));
		popupData.Add("Message",		localization.Get("txt_FBConnectFail"));
		popupData.Add("OKButtonLabel",	localization.Get("txt_Login"));
        popupData.Add("PopupIcon", "icon_caution");
        
		// Popup definition id passed as a string; the title, message, button label and icon come
		// from popupData.
		string popupId = ((int)PopupType.Massage).ToString();
		Definition def = new Definition(popupId);
		def.AttributeMap = popupData;
		
		Manager.PopupManager.ShowPopup(PressFacebookLoginPopup, def);
	}
	
	private void PressFacebookLoginPopup(PopupResponse response) {
		switch(response) {
		case PopupResponse.Confirm:
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
		    break;
		default:
			break;
		}
    }
	
	/// <summary>
	/// Logs the error and deactivates the button's whole object tree.
	/// </summary>
	private void FacebookLoginFailed(string error) {
		Debug.Log(gameObject.name + " Facebook login failed: " + error);
		ActiveRecursion.SetActiveRecursivelyLegacy(gameObject, false);
	}

	private enum ButtonType {
		Login,
		Invite
	}
}
