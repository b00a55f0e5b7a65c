/*
 * Runs the two-player lobby screen. Start picks one of two views: the room list, or the ready page
 * when a two-player room is already set up. ShowLobby switches between them and resets the shared
 * start-game states. Photon state changes and custom events arrive through the handlers that
 * OnEnable subscribes. Two request/response handshakes run through them: one swaps PVP profiles,
 * the other starts the match, with each side deducting the 30-point round cost once. The
 * pendingCreateRoom and joinRandomMatch flags let a button press wait until the next room-list
 * update and act then.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AlvaVo.LegacyMethods;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

public class Lobby : MonoBehaviour
{
	/// <summary>
	/// Counts create-room attempts: one per challenge press made while already in the lobby, and
	/// one per room-list update while a room creation is still pending.
	/// </summary>
	private int retryCount;

	[SerializeField]
	private FriendList friendList;
	public FriendList FriendList {
		get { return friendList; }
		set { friendList = value; }
	}

	[SerializeField]
	private ReadyPage readyPage;
	public ReadyPage ReadyPage {
		get { return readyPage; }
		set { readyPage = value; }
	}

	[SerializeField]
	private LobbyBackButton backButton;

	[SerializeField]
	private StartButton startButton;
	public StartButton StartButton {
		get { return startButton; }
	}

	[SerializeField]
	private ChallengeButton challengeButton;

	[SerializeField]
	private RandomMatchButton randomMatchButton;

	[SerializeField]
	private LobbyUpgradeButton lobbyUpgradeButton;

	[SerializeField]
	private LoginFacebookButton facebookLoginButton;

	/// <summary>
	/// Every panel is enabled or disabled together with the lobby view in ShowLobby.
	/// </summary>
	[SerializeField]
	private UIPanel[] panel;

	[SerializeField]
	private Transform stateMsgObject;

	[SerializeField]
	private UILabel stateMsg;

	/// <summary>
	/// True while the room-list view is shown and false while the ready page is shown; ShowLobby
	/// keeps it in step with the UI.
	/// </summary>
	public bool showLobby;

	private Localization loc;

	/// <summary>
	/// Nothing in this class sets this back to false, so the FailedToConnect warning popup appears
	/// at most once for each Lobby instance.
	/// </summary>
	private bool networkWarningShown;

	/// <summary>
	/// Set when Challenge is pressed; while it is true, each RoomListUpdate retries CreateRoom. It
	/// is cleared once a two-player room is joined.
	/// </summary>
	private bool pendingCreateRoom;
	public bool PendingCreateRoom {
		get { return pendingCreateRoom; }
		set { pendingCreateRoom = value; }
	}

	/// <summary>
	/// Set when Random Match is pressed; while it is true, each RoomListUpdate retries
	/// JoinRandomRoom. It is cleared once a two-player room is joined.
	/// </summary>
	private bool joinRandomMatch;
	public bool JoinRandomMatch {
		get { return joinRandomMatch; }
		set { joinRandomMatch = value; }
	}

	/// <summary>
	/// A non-empty value makes an opponent disconnect bring up the alert popup even while the lobby
	/// view is showing; it is reset to string.Empty after a join, a disconnect or a failed
	/// connection.
	/// </summary>
	private string joiningRoomName = string.Empty;
	public string JoiningRoomName {
		get { return joiningRoomName; }
		set { joiningRoomName = value; }
	}

	// Init
	public void Start()
	{
		Manager.MunerisController.LogPPA("1stEntersPVP");
		loc = Localization.instance;

		// A profile with no mode yet is treated as PVP, and the branch below relies on that.
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.None) {
			Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
		}

		friendList.Lobby = this;

		if (challengeButton != null) {
			challengeButton.SetupButton(this);
		}

		if (randomMatchButton != null) {
			randomMatchButton.SetupButton(this);
		}

		InitFacebook();

		Manager.NetworkEventManager.Lobby = this;

		// Go straight to the ready page in any non-PVP mode, or when already joined to a full
		// two-player room with enough PVP points; otherwise leave any room and show the list.
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode != GamePlayMode.PVP || 
			(Manager.PhotonNetworkManager.State == ClientState.Joined &&
			Manager.PhotonNetworkManager.CurrentRoom.Players.Count == 2 &&
			Manager.UserProfileManager.EnoughPvpPoint())) {
			
			// Opens the profile handshake: ReturnBool false marks this as a request, and the peer
			// answers through HandleRequestPVPProfile with its own profile.
			Hashtable requestParamTable = new Hashtable();
			requestParamTable.Add(ParamKeyLobby.ReturnBool, false);
			requestParamTable.Add(ParamKeyLobby.PVPProfile, Manager.UserProfileManager.PvpProfile);
			Manager.RequestManager.SendRequestPVPProfile(requestParamTable);
			// Sends the setup response only for a non-host PVP client that is waiting to start the
			// game.
			SendResponseStartSetup();
			ShowLobby(false);
		} else {
			Manager.PhotonNetworkManager.LeaveRoom();
			ShowLobby(true);
		}

		// A message stored by the network manager before this scene loaded is shown once and then
		// cleared, so it does not appear again on a later Start.
		if (Manager.NetworkEventManager.PendingMessage != null) {
			ShowNetworkErrorPoup(loc.Get("txt_Alert"), Manager.NetworkEventManager.PendingMessage);
			Manager.NetworkEventManager.PendingMessage = null;
		}

		Debug.Log(name + " Network state: " + Manager.PhotonNetworkManager.State);
		// Reconnects to the master server only from these idle or disconnecting states; a client
		// that is already connected or joined keeps its session.
		if (Manager.PhotonNetworkManager.State == ClientState.Disconnected || 
			Manager.PhotonNetworkManager.State == ClientState.DisconnectingFromGameserver ||
		    Manager.PhotonNetworkManager.State == ClientState.PeerCreated) {
			Manager.PhotonNetworkManager.ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", Manager.NetworkEventManager.PlayerName);
		}

		// The daily reward popup only appears when the room-list view is shown, not when the
		// screen opens straight onto the ready page.
		if (showLobby && Manager.UserProfileManager.PendRewardList.Contains("8")) {
			Manager.DailyRewardManager.ShowRewardPopup("8");
		}

		Debug.Log("end init lobby");
	}

	public void InitFacebook()
	{
		stateMsgObject.gameObject.SetActiveRecursivelyLegacy(false);
	}

	public void OnEnable()
	{
		// All four custom handlers share one delegate and each one filters by its own request or
		// response code. OnDisable removes the same set so that a disabled lobby receives no
		// events.
		Manager.PhotonNetworkManager.EventHandler += HandleNetworkEvent;
		Manager.PhotonNetworkManager.CustomEventHandler += HandleRequestStartGame;
		Manager.PhotonNetworkManager.CustomEventHandler += HandleResponseStartGame;
		Manager.PhotonNetworkManager.CustomEventHandler += HandleRequestPVPProfile;
		Manager.PhotonNetworkManager.CustomEventHandler += HandleResponsePVPProfile;
	}

	public void OnDisable()
	{
		Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
		Manager.PhotonNetworkManager.CustomEventHandler -= HandleRequestPVPProfile;
		Manager.PhotonNetworkManager.CustomEventHandler -= HandleResponsePVPProfile;
		Manager.PhotonNetworkManager.CustomEventHandler -= HandleRequestStartGame;
		Manager.PhotonNetworkManager.CustomEventHandler -= HandleResponseStartGame;
	}

	/// <summary>
	/// Toggles between the room list (show true) and the ready page (show false). When the list is
	/// shown, both start states are reset to Normal and HostInLobby is cleared.
	/// </summary>
	public void ShowLobby(bool show)
	{
		showLobby = show;
		challengeButton.Visible = show;
		randomMatchButton.Visible = show;
		lobbyUpgradeButton.Visible = show;

		for (int i = 0; i < panel.Length; i++) {
			panel[i].enabled = show;
		}

		facebookLoginButton.Visible = false;

		stateMsgObject.gameObject.SetActiveRecursivelyLegacy(show);

		readyPage.Show(!show);

		// Inside a room, a None start state becomes WaitingSetup, and only the host gets a visible
		// start button, and only on the ready page.
		if (Manager.PhotonNetworkManager.CurrentRoom != null) {
			if (Manager.NetworkEventManager.StartGameState == StartGameState.None) {
				Manager.NetworkEventManager.StartGameState = StartGameState.WaitingSetup;
			}
			if (Manager.PhotonNetworkManager.IsHost() && !show) {
				startButton.Visible = true;
			} else {
				startButton.Visible = false;
			}
		}

		// This runs after the room block, so showing the lobby overrides WaitingSetup back to
		// Normal and always hides the start button.
		if (showLobby) {
			Debug.Log("tagtag");
			Manager.NetworkEventManager.StartGameState = StartGameState.Normal;
			Manager.NetworkEventManager.ClientStartState = StartGameState.Normal;
			startButton.Visible = false;
			Manager.NetworkEventManager.HostInLobby = false;
		} else {
			friendList.HideFriendList();
		}

		startButton.SetupButton(this);
		backButton.SetupButton(!show);
	}

	public void ExitLobby()
	{
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
	}

	/// <summary>
	/// Ignores events once the scene is no longer Lobby. It first adjusts the UI by the current
	/// client state, then reacts to the specific event.
	/// </summary>
	public void HandleNetworkEvent(PhotonNetworkEvent e, object data)
	{
		if (Manager.SceneManager.CurrentScene != Scene.Lobby) {
			return;
		}

		Debug.Log("**** " + name + " : " + e + " " + Manager.PhotonNetworkManager.State);
		switch (Manager.PhotonNetworkManager.State) {
		case ClientState.ConnectingToGameserver:
		case ClientState.Disconnecting:
			friendList.HideFriendList();
			break;
		case ClientState.ConnectingToMasterserver:
		case ClientState.ConnectedToMaster:
		case ClientState.JoinedLobby:
			// A button press still waiting for the next room-list update keeps the lobby buttons
			// hidden. The start button stays as it is in FakePVP mode.
			if (!pendingCreateRoom && !joinRandomMatch) {
				challengeButton.Visible = true;
				randomMatchButton.Visible = true;
				lobbyUpgradeButton.Visible = true;
				if (Manager.UserProfileManager.GetSelectedProfile().GameMode != GamePlayMode.FakePVP) {
					startButton.Visible = false;
				}
			}
			break;
		case ClientState.Joined:
			// A room only counts as matched once it holds two players; at that point the ready
			// page is shown and every pending-match flag is cleared.
			if (Manager.PhotonNetworkManager.CurrentRoom.Players.Count == 2) {
				ShowLobby(false);
				pendingCreateRoom = false;
				joinRandomMatch = false;
				joiningRoomName = string.Empty;
			}
			friendList.HideFriendList();
			break;
		default:
			break;
		}

		switch (e) {
		// With no match pending, this only refreshes the list. Otherwise it retries the action
		// that was deferred when the button was pressed before the client reached the lobby.
		case PhotonNetworkEvent.RoomListUpdate:
			if (!pendingCreateRoom && !joinRandomMatch) {
				if (showLobby) {
					friendList.UpdateRoomList();
				}
				stateMsgObject.gameObject.SetActiveRecursivelyLegacy(false);
			} else {
				if (pendingCreateRoom) {
					retryCount++;
					Manager.NetworkEventManager.CreateRoom(1);
				}

				if (joinRandomMatch) {
					Manager.NetworkEventManager.JoinRandomRoom(1);
				}
			}
			break;
		case PhotonNetworkEvent.JoinedLobby:
			break;
		// A connection loss only returns the player to the list when they were on the ready page,
		// and not in FakePVP mode; the last popup is closed first.
		case PhotonNetworkEvent.Disconnected:
			if (Manager.UserProfileManager.GetSelectedProfile().GameMode != GamePlayMode.FakePVP && !showLobby) {
				Manager.PopupManager.HideLastPopup();
				ShowNetworkErrorPoup(loc.Get("txt_Alert"), loc.Get("txt_PlayerDisconnectLobby"));
				ShowLobby(true);
			}
			break;
		case PhotonNetworkEvent.PlayerDisconnected:
			if (!showLobby || joiningRoomName != string.Empty) {
				ShowNetworkErrorPoup(loc.Get("txt_Alert"), loc.Get("txt_OpponentDisconnectLobby"));
				ShowLobby(true);
				joiningRoomName = string.Empty;
			}
			// Leaving the room always clears ClientReady, whether or not the alert was shown.
			Manager.NetworkEventManager.ClientReady = false;
			Manager.PhotonNetworkManager.LeaveRoom();
			break;
		case PhotonNetworkEvent.FailedToConnect:
			// The warning popup is shown at most once, but every connection failure returns the
			// player to the list and clears the room name being joined.
			if (!networkWarningShown) {
				ShowNetworkConnectionErrorPoup(loc.Get("txt_NetworkErrorMsg"));
				networkWarningShown = true;
			}
			ShowLobby(true);
			joiningRoomName = string.Empty;
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// The peer side of the profile handshake. It stores the enemy profile, shows the ready page,
	/// and replies with ReturnBool true and this player's own profile.
	/// </summary>
	public void HandleRequestPVPProfile(byte eventCode, Hashtable evData)
	{
		if (!Manager.RequestManager.CheckCustomRequestCode(CustomRequest.PVPProfile, evData)) {
			return;
		}

		// evPack refers to the same table as evData, so the reply is built by changing the
		// received table in place.
		Hashtable evPack = evData;
		// A table that has a profile but no ReturnBool is answered with ReturnBool false and is
		// not applied.
		if (!evData.Contains(ParamKeyLobby.ReturnBool) && evData.Contains(ParamKeyLobby.PVPProfile)) {
			Debug.Log("Require ParamKeyLobby not found");
			evPack.Add(ParamKeyLobby.ReturnBool, false);
			Manager.ResponseManager.SendResponsePVPProfile(evPack);
			return;
		}

		Manager.UserProfileManager.EnemyProfile = (PVPProfile)evData[ParamKeyLobby.PVPProfile];
		readyPage.EnemyInfo.RefreshInfo();
		Manager.NetworkEventManager.HostInLobby = true;

		// Overwrites the sender's profile with this player's own, so the reply carries this side's
		// data back.
		evPack[ParamKeyLobby.ReturnBool] = true;
		evPack[ParamKeyLobby.PVPProfile] = Manager.UserProfileManager.PvpProfile;

		// The ready page and start button are only updated while the lobby scene is active; the
		// reply is sent either way.
		if (Manager.SceneManager.CurrentScene == Scene.Lobby) {
			readyPage.Show(true);
			if (Manager.PhotonNetworkManager.IsHost()) {
				Manager.NetworkEventManager.HostInLobby = true;
				startButton.Visible = true;
			} else {
				startButton.Visible = false;
			}
		}

		Manager.ResponseManager.SendResponsePVPProfile(evPack);
	}

	/// <summary>
	/// The requester side of the profile handshake: a reply with ReturnBool true stores the
	/// opponent's profile, sets start-button visibility by host role, and plays a bell.
	/// </summary>
	public void HandleResponsePVPProfile(byte eventCode, Hashtable evData)
	{
		if (!Manager.ResponseManager.CheckCustomResponseCode(CustomResponse.PVPProfile, evData)) {
			return;
		}

		if (!evData.Contains(ParamKeyLobby.ReturnBool) && evData.Contains(ParamKeyLobby.PVPProfile)) {
			Debug.Log("Require ParamKeyLobby not found");
			return;
		}
		if ((bool)evData[ParamKeyLobby.ReturnBool]) {
			if (Manager.PhotonNetworkManager.IsHost()) {
				Manager.NetworkEventManager.HostInLobby = true;
				startButton.Visible = true;
			} else {
				startButton.Visible = false;
			}

			Manager.UserProfileManager.EnemyProfile = (PVPProfile)evData[ParamKeyLobby.PVPProfile];
			Manager.Audio.SoundControl.PlaySFX(SFXName.newmedia_bell);
			readyPage.EnemyInfo.RefreshInfo();
		}
	}

	/// <summary>
	/// The receiving side of the start-game handshake. A request without ReturnBool is answered
	/// with false and ignored. Otherwise it answers true, pays the round cost and loads the game.
	/// </summary>
	public void HandleRequestStartGame(byte eventCode, Hashtable evData)
	{
		Hashtable evPack = evData;
		if (!Manager.RequestManager.CheckCustomRequestCode(CustomRequest.SendStartGame, evData)) {
			return;
		}
		if (!evData.ContainsKey(ParamKeyLobby.ReturnBool)) {
			Debug.Log("ParamKeyLobby.ReturnBool not found");
			evPack.Add(ParamKeyLobby.ReturnBool, false);
			Manager.ResponseManager.SendResponseStartGame(evPack);
			return;
		}

		Debug.Log("tagtag");
		evPack[ParamKeyLobby.ReturnBool] = true;
		// Both players pay the 30-point round cost, each exactly once: the receiver here, and the
		// sender in HandleResponseStartGame. For example, 100 points becomes 70.
		Manager.UserProfileManager.PvpPoint -= UserProfileManager.PVP_GAME_COST;
		Manager.NetworkEventManager.StartGameState = StartGameState.Normal;
		Manager.NetworkEventManager.ClientStartState = StartGameState.Normal;
		Manager.ResponseManager.SendResponseStartGame(evPack);
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
	}

	/// <summary>
	/// Only a true reply deducts 30 points and loads PlayGame; a false or missing reply leaves the
	/// sender on the lobby screen.
	/// </summary>
	public void HandleResponseStartGame(byte eventCode, Hashtable evData)
	{
		if (!Manager.ResponseManager.CheckCustomResponseCode(CustomResponse.StartGame, evData)) {
			return;
		}
		if (!evData.ContainsKey(ParamKeyLobby.ReturnBool)) {
			Debug.Log("ParamKeyLobby.ReturnBool not found");
			return;
		}
		if ((bool)evData[ParamKeyLobby.ReturnBool]) {
			Debug.Log("tagtag");
			Manager.NetworkEventManager.StartGameState = StartGameState.Normal;
			Manager.NetworkEventManager.ClientStartState = StartGameState.Normal;
			Manager.UserProfileManager.PvpPoint -= UserProfileManager.PVP_GAME_COST;
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
		}
	}

	private void SendResponseStartSetup()
	{
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP &&
			!Manager.PhotonNetworkManager.IsHost() &&
			Manager.NetworkEventManager.StartGameState == StartGameState.WaitingStartGame) {
			Manager.NetworkEventManager.SendResponseStartSetup();
		}
	}

	/// <summary>
	/// The two buttons change PvpPoint by 10 each, and the label shows the preferred server region
	/// as a ServerRegion name.
	/// </summary>
	public void OnGUI2()
	{
		Vector2 vec = new Vector2(Screen.width - 100, Screen.height/2);
		if (GUI.Button(new Rect(vec.x, vec.y + 40, 100, 40), "+10 energy")) {
			Manager.UserProfileManager.PvpPoint += 10;
		}
		if (GUI.Button(new Rect(vec.x, vec.y + 80, 100, 40), "-10 energy")) {
			Manager.UserProfileManager.PvpPoint -= 10;
		}
		GUI.color = Color.black;

		GUI.Label(new Rect(10,10,120,20), ((ServerRegion)Manager.PhotonNetworkManager.perferServerRegion).ToString());
	}

	public void ReceiveClientFinishSetup()
	{
		ShowLobby(false);
	}

	/// <summary>
	/// Both checks always run, so two warning popups can appear together; the result is false if
	/// either check fails.
	/// </summary>
	public bool CheckValidConnectionState()
	{
		bool result = true;
		bool connected = Manager.NetworkEventManager.IsConnectedToInternet();
		bool passTest = Manager.NetworkEventManager.PassAcceptanceTest();

		if (!connected) {
			ShowNetworkConnectionErrorPoup(loc.Get("txt_NetworkErrorMsg"));
			result = false;
		}
		if (!passTest) {
			ShowNetworkConnectionErrorPoup(loc.Get("txt_NetworkSlowMsg"));
			result = false;
		}

		return result;
	}

	/// <summary>
	/// Shows an information popup with only a Back button, and no callback.
	/// </summary>
	public void ShowNetworkErrorPoup(string title, string message)
	{
		Debug.Log("------ ShowNetworkErrorPoup");
		Hashtable attributes = new Hashtable();
		attributes.Add("Title", title);
		attributes.Add("PopupIcon", "icon_caution");
		attributes.Add("Message", message);
		attributes.Add("OKButtonLabel", Localization.instance.Get("txt_Back"));
		attributes.Add("CloseButtonVisible", "false");

		Definition definition = new Definition(((int)PopupList.InformationPopup).ToString());
		definition.AttributeMap = attributes; 

		Manager.PopupManager.ShowPopup(null, definition);
	}

	public void ShowNetworkConnectionErrorPoup(string message)
	{
		Hashtable attributes = new Hashtable();
		attributes.Add("PopupIcon", "icon_caution");
		attributes.Add("Title", loc.Get("txt_Warning"));
		attributes.Add("Message", message);
		attributes.Add("OKButtonLabel", loc.Get(" "));
		attributes.Add("CloseButtonVisible", "False");
		attributes.Add("CancelButtonVisible", "False");

		Definition definition = new Definition(((int)PopupList.ConfirmPopup).ToString());
		definition.AttributeMap = attributes; 

		// Confirming this popup leaves the lobby for map selection.
		Manager.PopupManager.ShowPopup(PressNetworkConnectionErrorPoup, definition);
	}

	private void PressNetworkConnectionErrorPoup(PopupResponse response)
	{
		switch (response) {
			case PopupResponse.Confirm:
            	ExitLobby();
				break;
		}
	}

	public void ShowPvpPointNotEnoughErrorPoup()
	{
		Definition itemDefinition = Manager.ItemConfig.GetDefinitionByInternalKey("CI20");
		Hashtable attributes = new Hashtable();
		attributes.Add("Title", loc.Get("txt_Warning"));
		attributes.Add("PopupIcon", "icon_caution");

		Definition heroDefinition = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(Manager.UserProfileManager.GetSelectedProfile().HeroKey);
		attributes.Add("Message", string.Format(loc.Get("txt_EnergyNotEnough"), loc.Get((string)heroDefinition.AttributeMap["name"]), loc.Get((string)itemDefinition.AttributeMap["name"])));
		attributes.Add("OKButtonLabel", loc.Get("txt_Back"));
		attributes.Add("CloseButtonVisible", "false");

		Definition definition = new Definition(((int)PopupList.InformationPopup).ToString());
		definition.AttributeMap = attributes; 

		Manager.PopupManager.ShowPopup(null, definition);
	}

	/// <summary>
	/// The popup is queued before disconnecting; confirming it reconnects to the master server,
	/// which is handled in PressJoinRoomFailPopup.
	/// </summary>
	public void ShowJoinRoomErrorPoup()
	{
		Hashtable attributes = new Hashtable();
		attributes.Add("Title", " ");
		attributes.Add("Message", loc.Get("txt_JoinFailMsg"));
		attributes.Add("OKButtonLabel", loc.Get("txt_Back"));
		attributes.Add("CloseButtonVisible", "false");

		Definition definition = new Definition(((int)PopupList.InformationPopup).ToString());
		definition.AttributeMap = attributes; 

		Manager.PopupManager.ShowPopup(PressJoinRoomFailPopup, definition);

		Manager.PhotonNetworkManager.Disconnect();
	}

	private void PressJoinRoomFailPopup(PopupResponse response)
	{
		switch (response) {
			case PopupResponse.Confirm:
				Manager.PhotonNetworkManager.ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", Manager.NetworkEventManager.PlayerName);
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				break;
		}
	}

	private void SendFBRequestFriendList()
	{
		Debug.Log("SendFBRequestFriendList");
		Dictionary<string, string> parameters = new Dictionary<string,string>();
		parameters.Add("query", "select uid, name, is_app_user, pic_square from user where uid in (select uid2 from friend where uid1=me()) and is_app_user=1");
	}

	private void SendFBRequestME()
	{
	}

	#region Facebook Request Events

	/// <summary>
	/// Shows a loading message while the friend data is fetched; FacebookReceivedCustomRequest
	/// replaces or hides it.
	/// </summary>
	private void FacebookLoginSuccess()
	{
		Debug.Log(name + " FacebookLoginSuccess call back " + name);

		SendFBRequestME();
		SendFBRequestFriendList();

		stateMsg.text = loc.Get("txt_Loading");
		stateMsgObject.gameObject.SetActiveRecursivelyLegacy(true);
		Muneris.Appevent.AppEvents.report("[PVP] Facebook Login");
		Manager.MunerisController.Report("FBLogin");
	}

	private void FacebookLoginFailed(string error)
	{
		Debug.Log(name + " Facebook login failed: " + error);
	}

	/// <summary>
	/// Rebuilds the friend list, refreshes rooms only while the list view is shown, and shows a
	/// no-friends message when the list is empty.
	/// </summary>
	private void FacebookReceivedCustomRequest(object obj)
	{
		Debug.Log(name + " facebookReceivedCustomRequest");
		friendList.ParseFriendList(obj);
		if (showLobby) {
			friendList.UpdateRoomList();
		}
		if (friendList.PlayerList.Count == 0) {
			stateMsgObject.gameObject.SetActiveRecursivelyLegacy(true);
			stateMsg.text = loc.Get("txt_NoFriendOnline");
		} else {
			stateMsgObject.gameObject.SetActiveRecursivelyLegacy(false);
		}

		// When the list view is shown, the client disconnects after the friend list is parsed.
		if(showLobby) {
			Manager.PhotonNetworkManager.Disconnect();
		}
	}

	private void FacebookCustomRequestFailed(string error)
	{
		Debug.Log(name + "facebookCustomRequestFailed failed: " + error);
	}
	#endregion

	#region OnClick Events
	/// <summary>
	/// Creates the room at once if the client is already in the lobby; otherwise pendingCreateRoom
	/// makes the next RoomListUpdate create it.
	/// </summary>
	public void PressChallengeButton()
	{
		Debug.Log("PressChallengeButton " + Manager.PhotonNetworkManager.State);
		if (Manager.PhotonNetworkManager.State == ClientState.JoinedLobby) {
			retryCount++;
			Manager.NetworkEventManager.CreateRoom(1);
		}
		friendList.HideFriendList();
		pendingCreateRoom = true;
		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		Muneris.Appevent.AppEvents.report("[PVP] Create Room");
	}

	/// <summary>
	/// Joins a random room at once if the client is already in the lobby; otherwise joinRandomMatch
	/// makes the next RoomListUpdate try the join.
	/// </summary>
	public void PressRandomMatchButton()
	{
		Debug.Log("PressRandomMatchButton " + Manager.PhotonNetworkManager.State);
		if (Manager.PhotonNetworkManager.State == ClientState.JoinedLobby) {
			Debug.Log("Join immediately " + Manager.PhotonNetworkManager.State);
			Manager.NetworkEventManager.JoinRandomRoom(1);
		}
		friendList.HideFriendList();
		stateMsgObject.gameObject.SetActiveRecursivelyLegacy(false);
		joinRandomMatch = true;
		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		Muneris.Appevent.AppEvents.report("[PVP] Seek for Randam Match");
	}
	
	public void PressJoinButton()
	{
		Debug.Log("PressJoinButton " + Manager.PhotonNetworkManager.State);
		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
		Muneris.Appevent.AppEvents.report("[PVP] Join Game");
	}

	/// <summary>
	/// FakePVP needs no network: it either pays the 30 points and starts, or goes to selection.
	/// Real PVP needs ClientReady, then sends either the start-game request or the setup request,
	/// depending on the client's start state.
	/// </summary>
	public void PressStartButton()
	{
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP) {
			if (Manager.NetworkEventManager.ClientStartState == StartGameState.WaitingStartGame) {
				Manager.NetworkEventManager.StartGameState = StartGameState.Normal;
				Manager.NetworkEventManager.ClientStartState = StartGameState.Normal;
				Manager.UserProfileManager.PvpPoint -= UserProfileManager.PVP_GAME_COST;
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
			} else {
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
			}
		} else {
			if (Manager.NetworkEventManager.ClientReady) {
				if (Manager.NetworkEventManager.ClientStartState == StartGameState.WaitingStartGame) {
					Hashtable param = new Hashtable();
					param.Add(ParamKeyLobby.ReturnBool, false);
					Manager.RequestManager.SendRequestStartGame(param);
				} else {
					Hashtable param = new Hashtable();
					param.Add(ParamKeyLobby.ReturnBool, false);
					Manager.RequestManager.SendRequestStartSetup(param);
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
				}
			}
		}
	}

	/// <summary>
	/// Returns to the list and resets the mode to PVP and both start states to Normal;
	/// LobbyBackButton leaves the Photon room before calling this.
	/// </summary>
	public void PressLeaveRoomButton()
	{
		ShowLobby(true);
		Debug.Log("tagtag");
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
		Manager.NetworkEventManager.StartGameState = StartGameState.Normal;
		Manager.NetworkEventManager.ClientStartState = StartGameState.Normal;
	}
	#endregion
}
