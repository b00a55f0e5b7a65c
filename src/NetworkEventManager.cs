/*
 * Holds the state of a versus game being set up, on a child of the Manager object. It services the
 * network client each frame, asks it for rooms, and runs the halves of the start-setup handshake
 * that the lobby leaves out: the client, asked by the host, goes on to the selection screen; the
 * host learns that the client has finished its selection. Rooms made for a random match carry the
 * level that JoinRandomRoom asks for; a room made with no level is found only by name.
 */
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

public class NetworkEventManager : MonoBehaviour {
    private const string KEY_PLAYER_NAME = "PlayerName";
    private const string KEY_ROOM_LEVEL = "Level";
    private const string APP_ID = "YOUR_PHOTON_APP_ID";
    /// <summary>
    /// The room properties that the lobby's room list shows, for the friend list.
    /// </summary>
    private static readonly string[] LISTED_PROPERTIES = { "HostPlayer", "HostPlayerID", "ClientPlayer", "ClientPlayerID", KEY_ROOM_LEVEL };

    /// <summary>
    /// Round trips longer than this (milliseconds) are too slow for a versus game.
    /// </summary>
    private const int MAX_ROUND_TRIP_TIME = 500;

    public StartGameState StartGameState = StartGameState.None;
    /// <summary>
    /// The host's view of the client: ClientStartState its progress, ClientReady whether it is in
    /// the room.
    /// </summary>
    public StartGameState ClientStartState = StartGameState.None;
    public bool ClientReady;
    public bool HostInLobby;
    private string pendingMessage;
    /// <summary>
    /// An alert for the lobby to show when it next opens.
    /// </summary>
    public string PendingMessage {
        get { return pendingMessage; }
        set { pendingMessage = value; }
    }

    private Lobby lobby;
    public Lobby Lobby {
        get { return lobby; }
        set { lobby = value; }
    }

    /// <summary>
    /// The name this device goes by in rooms, made once and saved.
    /// </summary>
    public string PlayerName {
        get {
            if (!PlayerPrefs.HasKey(KEY_PLAYER_NAME)) {
                PlayerPrefs.SetString(KEY_PLAYER_NAME, "Player" + Random.Range(1000, 10000));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(KEY_PLAYER_NAME);
        }
    }

    public void OnEnable() {
        Manager.PhotonNetworkManager.EventHandler += HandleNetworkEvent;
        Manager.PhotonNetworkManager.CustomEventHandler += HandleRequestStartSetup;
        Manager.PhotonNetworkManager.CustomEventHandler += HandleResponseStartSetup;
    }

    public void OnDisable() {
        Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
        Manager.PhotonNetworkManager.CustomEventHandler -= HandleRequestStartSetup;
        Manager.PhotonNetworkManager.CustomEventHandler -= HandleResponseStartSetup;
    }

    public void Update() {
        Manager.PhotonNetworkManager.Service();
    }

    public void CreateRoom(int level) {
        Hashtable properties = new Hashtable();
        properties.Add("HostPlayer", PlayerName);
        properties.Add("HostPlayerID", PlayerName);
        properties.Add(KEY_ROOM_LEVEL, level);
        Manager.PhotonNetworkManager.CreateRoom(properties, LISTED_PROPERTIES);
    }

    public void CreateRoom() {
        CreateRoom(0);
    }

    public void JoinRandomRoom(int level) {
        Hashtable expected = new Hashtable();
        expected.Add(KEY_ROOM_LEVEL, level);
        Manager.PhotonNetworkManager.OpJoinRandomRoom(expected, 2);
    }

    public void SendResponseStartSetup() {
        Hashtable param = new Hashtable();
        param.Add(ParamKeyLobby.ReturnBool, true);
        Manager.ResponseManager.SendResponseStartSetup(param);
    }

    public bool IsConnectedToInternet() {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public bool PassAcceptanceTest() {
        return Manager.PhotonNetworkManager.RoundTripTime <= MAX_ROUND_TRIP_TIME;
    }

    /// <summary>
    /// Applies the auto-login option: on, it logs in now if it is not; off, it logs out unless
    /// in a room.
    /// </summary>
    public void AutoLoginChange() {
        ClientState state = Manager.PhotonNetworkManager.State;
        if (Manager.UserProfileManager.PVPAutoLogin) {
            if (state == ClientState.Disconnected || state == ClientState.PeerCreated) {
                Manager.PhotonNetworkManager.ConnectToMaster(APP_ID, "1.0", PlayerName);
            }
        } else if (state != ClientState.Joined) {
            Manager.PhotonNetworkManager.Disconnect();
        }
    }

    /// <summary>
    /// The opponent is ready once the room holds both players. A player who joined someone
    /// else's room names itself in the room's listing. An opponent who leaves while neither the
    /// lobby nor a battle is open leaves an alert for the lobby.
    /// </summary>
    private void HandleNetworkEvent(PhotonNetworkEvent e, object data) {
        PhotonNetworkManager network = Manager.PhotonNetworkManager;
        if (e == PhotonNetworkEvent.PlayerDisconnected) {
            ClientReady = false;
            Scene scene = Manager.SceneManager.CurrentScene;
            if (scene != Scene.Lobby && scene != Scene.PlayGame) {
                PendingMessage = Localization.instance.Get("txt_OpponentDisconnectLobby");
            }
        } else if (network.State == ClientState.Joined && network.CurrentRoom.Players.Count == 2) {
            ClientReady = true;
        }
        if (e == PhotonNetworkEvent.PlayerJoined && (int)data == network.LocalPlayer.ID && !network.IsHost()) {
            Hashtable properties = new Hashtable();
            properties.Add("ClientPlayer", PlayerName);
            properties.Add("ClientPlayerID", PlayerName);
            network.OpSetCustomPropertiesOfRoom(properties);
        }
    }

    /// <summary>
    /// The client, asked by the host, goes to select its units.
    /// </summary>
    private void HandleRequestStartSetup(byte eventCode, Hashtable evData) {
        if (!Manager.RequestManager.CheckCustomRequestCode(CustomRequest.StartSetup, evData)) {
            return;
        }
        StartGameState = StartGameState.WaitingSetup;
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
    }

    /// <summary>
    /// The host hears that the client has selected: its next Start starts the game.
    /// </summary>
    private void HandleResponseStartSetup(byte eventCode, Hashtable evData) {
        if (!Manager.ResponseManager.CheckCustomResponseCode(CustomResponse.StartSetup, evData)) {
            return;
        }
        ClientStartState = StartGameState.WaitingStartGame;
        if (lobby != null && Manager.SceneManager.CurrentScene == Scene.Lobby) {
            lobby.ReceiveClientFinishSetup();
        }
    }
}
