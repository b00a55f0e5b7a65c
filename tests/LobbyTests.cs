/*
 * The two-player lobby, reached from the upgrade screen in PvP, with the opponent played by a
 * second client of the network stand-in: matching, the profile swap, the start handshake from
 * either side, the error paths, Back, joining a friend, and the lobby's popups and energy item.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// xUnit creates a fresh instance for each test and calls Dispose after it, so the console capture
/// set up below covers exactly one test.
/// </summary>
public class LobbyTests : System.IDisposable {
    /// <summary>The other player: records the game's messages that reach it.</summary>
    private class Opponent : LoadBalancingClient {
        /// <summary>
        /// The content of each custom event this client receives, newest last; Last searches it.
        /// </summary>
        public List<Hashtable> Received = new List<Hashtable>();

        public Opponent() {
            // The connection settings match the ones the game uses at 703, so both clients reach
            // the same lobby.
            ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", "Rival");
            Service();
        }

        public override void OnEvent(EventData photonEvent) {
            base.OnEvent(photonEvent);
            // The library's own events use the high codes, from GameListUpdate upwards, so only
            // the game's custom events are recorded.
            if (photonEvent.Code < EventCode.GameListUpdate) {
                Received.Add((Hashtable)photonEvent[ParameterCode.CustomEventContent]);
            }
        }

        public void CreateRoom(int level) {
            Hashtable properties = new Hashtable();
            properties.Add("HostPlayer", "Rival");
            properties.Add("HostPlayerID", "42");
            properties.Add("Level", level);
            // A null name lets the server choose one. The room is visible and open for 2 players,
            // and the last array lists which properties other clients can see in the room list,
            // which is how test 575 reads HostPlayer and ClientPlayer.
            OpCreateRoom(null, true, true, 2, properties, new string[] { "HostPlayer", "HostPlayerID", "ClientPlayer", "ClientPlayerID", "Level" });
            Service();
        }

        /// <summary>
        /// Services the connection first so that events already sent have arrived. It then returns
        /// the newest recorded table whose value under key equals code, or null. Because code is
        /// compared with Equals against the stored value, it must be boxed with the same type,
        /// which is why callers cast it to byte.
        /// </summary>
        public Hashtable Last(byte key, object code) {
            Service();
            for (int i = Received.Count - 1; i >= 0; i--) {
                if (code.Equals(Received[i][key])) {
                    return Received[i];
                }
            }
            return null;
        }

        public void Request(CustomRequest code, Hashtable table) {
            // Requests go out as event 1 with the code under the request key, and Respond sends
            // responses as event 2 under the response key. Both are sent reliably on channel 0.
            table[RequestManager.KEY_REQUEST_CODE] = (byte)code;
            OpRaiseEvent(1, table, true, 0);
        }

        public void Respond(CustomResponse code, Hashtable table) {
            table[ResponseManager.KEY_RESPONSE_CODE] = (byte)code;
            OpRaiseEvent(2, table, true, 0);
        }
    }

    private Lobby lobby;
    private GameObject root;
    /// <summary>
    /// The answers passed to the lobby popup's callback, in the order they arrive.
    /// </summary>
    private List<PopupResponse> responses = new List<PopupResponse>();
    private StringWriter log = new StringWriter();
    /// <summary>
    /// The original console writer, restored in Dispose so that each test's capture ends with the
    /// test.
    /// </summary>
    private TextWriter console = System.Console.Out;

    /// <summary>A lobby test fails when the game logs an exception.</summary>
    public LobbyTests() {
        System.Console.SetOut(log);
    }

    public void Dispose() {
        System.Console.SetOut(console);
        // Fails the test if anything written to the console during the test contains an exception.
        Assert.DoesNotContain("Exception:", log.ToString());
    }

    /// <summary>
    /// In PvP mode, going back from the upgrade screen leads to the lobby. The 2 s run lets the
    /// scene load and the client reach the lobby; the first test checks that it is JoinedLobby.
    /// </summary>
    private void OpenLobby() {
        TestGame.Start();
        TestGame.Scenes["Lobby"] = BuildLobby;
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
        TestGame.Load("Upgrade");
        Manager.SceneManager.OnClickBack();
        TestGame.Run(2f);
    }

    /// <summary>The Lobby scene as built: its popups, the list view, the ready page and buttons.</summary>
    private void BuildLobby() {
        // The order matters: the lobby popup is the third prefab, and test 816 reaches it as
        // preloadPopupList[2].
        TestGame.PopupRoot(Popup<RewardPopup>(PopupType.Massage), Popup<RewardPopup>(PopupType.Popup_Confirm), Popup<LobbyPopup>(PopupType.Lobby));
        root = new GameObject("Lobby");
        // The root stays inactive until 433, so none of the lobby's components start running
        // before all of their fields are wired.
        root.SetActive(false);
        lobby = root.AddComponent<Lobby>();

        GameObject list = ManagerPrefab.Child(root, "FriendList");
        FriendList friendList = list.AddComponent<FriendList>();
        TestGame.Set(friendList, "table", list.AddComponent<UITable>());
        TestGame.Set(friendList, "friendListItemObject", FriendListItemPrefab());
        TestGame.Set(lobby, "friendList", friendList);
        // The panel field is an array with the list view as its only panel.
        TestGame.Set(lobby, "panel", new UIPanel[] { list.AddComponent<UIPanel>() });

        GameObject page = ManagerPrefab.Child(root, "ReadyPage");
        EnemyInfo info = ManagerPrefab.Child(page, "EnemyInfo").AddComponent<EnemyInfo>();
        TestGame.Set(info, "heroName", TestGame.Widget<UILabel>(info.gameObject, "EnemyName"));
        TestGame.Set(info, "heroLevel", TestGame.Widget<UILabel>(info.gameObject, "EnemyLevel"));
        TestGame.Set(page.AddComponent<ReadyPage>(), "enemyInfo", info);
        TestGame.Set(lobby, "readyPage", page.GetComponent<ReadyPage>());

        TestGame.Set(lobby, "startButton", Clickable<StartButton>(root, "StartButton"));
        LobbyBackButton back = Clickable<LobbyBackButton>(root, "BackButton");
        TestGame.Set(back, "lobby", lobby);
        TestGame.Set(lobby, "backButton", back);
        ChallengeButton challenge = Clickable<ChallengeButton>(root, "ChallengeButton");
        TestGame.Set(challenge, "backgoundImage", challenge.gameObject.AddComponent<UISprite>());
        TestGame.Set(challenge, "labelText", TestGame.Widget<UILabel>(challenge.gameObject, "Label"));
        TestGame.Set(lobby, "challengeButton", challenge);
        TestGame.Set(lobby, "randomMatchButton", Clickable<RandomMatchButton>(root, "RandomMatchButton"));
        TestGame.Set(lobby, "lobbyUpgradeButton", Clickable<LobbyUpgradeButton>(root, "UpgradeButton"));
        TestGame.Set(lobby, "facebookLoginButton", Clickable<LoginFacebookButton>(root, "FacebookButton"));
        InviteFriendButton invite = Clickable<InviteFriendButton>(root, "InviteButton");
        TestGame.Set(invite, "lobby", lobby);
        TestGame.Set(invite, "labelText", TestGame.Widget<UILabel>(invite.gameObject, "Label"));

        GameObject state = ManagerPrefab.Child(root, "StateMsg");
        TestGame.Set(lobby, "stateMsgObject", state.transform);
        TestGame.Set(lobby, "stateMsg", TestGame.Widget<UILabel>(state, "Label"));

        UseEnergyItem energy = Clickable<UseEnergyItem>(root, "EnergyItem");
        TestGame.Set(energy, "backgoundImage", energy.gameObject.AddComponent<UISprite>());
        TestGame.Set(energy, "arrow", TestGame.Widget<UISprite>(energy.gameObject, "Arrow"));
        root.SetActive(true);
    }

    /// <summary>
    /// Gives the button a BoxCollider so that NGUI's click handling can hit it.
    /// </summary>
    private static T Clickable<T>(GameObject parent, string name) where T : Component {
        GameObject go = ManagerPrefab.Child(parent, name);
        go.AddComponent<BoxCollider>();
        return go.AddComponent<T>();
    }

    /// <summary>
    /// One friend row prefab with a name label and a Join button; the friend list copies it for
    /// each friend whose room it lists.
    /// </summary>
    private static GameObject FriendListItemPrefab() {
        GameObject item = new GameObject("FriendListItem");
        item.SetActive(false);
        FriendListItem row = item.AddComponent<FriendListItem>();
        TestGame.Set(row, "nameLabel", TestGame.Widget<UILabel>(item, "Name"));
        JoinButton join = Clickable<JoinButton>(item, "JoinButton");
        TestGame.Set(join, "backgoundImage", join.gameObject.AddComponent<UISprite>());
        TestGame.Set(join, "labelText", TestGame.Widget<UILabel>(join.gameObject, "Label"));
        UIButton button = join.gameObject.AddComponent<UIButton>();
        button.tweenTarget = TestGame.Widget<UISprite>(join.gameObject, "Background").gameObject;
        TestGame.Set(join, "button", button);
        TestGame.Set(row, "joinButton", join);
        EngineHost.MakePrefab(item);
        return item;
    }

    /// <summary>A popup prefab with the widgets and buttons that RewardPopup and LobbyPopup share.</summary>
    public static T Popup<T>(PopupType type) where T : PopupController {
        T popup;
        GameObject body = TestGame.PopupBody(typeof(T).Name, out popup);
        // Only RewardPopup carries a popup type. This lets one class serve as both the message
        // popup and the confirm popup registered at 392.
        if (popup is RewardPopup) {
            TestGame.Set(popup, "popupType", type);
        }
        bool reward = popup is RewardPopup;
        foreach (string sprite in reward ? new string[] { "icon" } : new string[] { "popupIcon", "messageIcon" }) {
            TestGame.Set(popup, sprite, TestGame.Widget<UISprite>(body, sprite));
        }
        foreach (string label in reward ? new string[] { "title", "message", "bottomMessage" } : new string[] { "title", "message", "countDownMessage", "iconMessage" }) {
            TestGame.Set(popup, label, TestGame.Widget<UILabel>(body, label));
        }
        if (reward) {
            TestGame.Set(popup, "itemPanel", ManagerPrefab.Child(body, "Items").transform);
            // Reward popups copy this item prefab for each reward; test 872 reads its Qty label.
            GameObject item = new GameObject("RewardItem");
            item.SetActive(false);
            TestGame.Widget<UISprite>(item, "Icon");
            TestGame.Widget<UILabel>(item, "Qty");
            EngineHost.MakePrefab(item);
            TestGame.Set(popup, "itemPrefab", item);
        }
        TestGame.Button<PopupConfirm>(body, popup, "okButton", "okButtonLabel");
        TestGame.Button<PopupCancel>(body, popup, "cancelButton", "cancelButtonLabel");
        TestGame.Button<PopupClose>(body, popup, "closeButton", null);
        EngineHost.MakePrefab(popup.gameObject);
        return popup;
    }

    private static string Text(GameObject parent, string name) {
        return TestGame.Find(parent, name).GetComponent<UILabel>().text;
    }

    /// <summary>The message of the popup on top, or null with none open.</summary>
    private static string PopupMessage() {
        // Returns null when no popup is open. Otherwise the last popup in hierarchy order is taken
        // as the one on top.
        PopupController[] popups = GameObject.Find("PopupRoot").GetComponentsInChildren<PopupController>();
        return popups.Length == 0 ? null : Text(popups[popups.Length - 1].gameObject, "message");
    }

    private static int PopupCount() {
        return GameObject.Find("PopupRoot").GetComponentsInChildren<PopupController>().Length;
    }

    private bool ReadyPageShown {
        // The page can be active while the list still shows, so both conditions are needed.
        get { return TestGame.Find(root, "ReadyPage").activeSelf && !lobby.showLobby; }
    }

    /// <summary>The opponent waits in a random-match room; Random match puts the game in it.</summary>
    private Opponent MatchAsGuest() {
        // The opponent's room is created before the click, so the game joins it at once; the final
        // Service delivers the join to the opponent.
        Opponent rival = new Opponent();
        rival.CreateRoom(1);
        TestGame.Run(0.2f);
        UICamera.Click(GameObject.Find("RandomMatchButton"));
        TestGame.Run(0.2f);
        rival.Service();
        return rival;
    }

    /// <summary>The game makes a room (the lobby's create-room press) and the opponent joins it.</summary>
    private Opponent MatchAsHost() {
        // The opponent then joins any room whose Level is 1 and holds at most 2 players, and that
        // can only be the room the game created here.
        lobby.PressChallengeButton();
        TestGame.Run(0.2f);
        Opponent rival = new Opponent();
        Hashtable expected = new Hashtable();
        expected.Add("Level", 1);
        rival.OpJoinRandomRoom(expected, 2);
        rival.Service();
        TestGame.Run(0.2f);
        return rival;
    }

    private static Hashtable Table(params object[] pairs) {
        Hashtable table = new Hashtable();
        // Reads the arguments as key, value pairs. With an odd number of arguments, the last key
        // has no value and pairs[i + 1] runs past the end of the array.
        for (int i = 0; i < pairs.Length; i += 2) {
            table[pairs[i]] = pairs[i + 1];
        }
        return table;
    }

    /// <summary>
    /// The opponent's player card. The ready page shows its hero as "Gale" at level 5 in tests 600
    /// and 645.
    /// </summary>
    private static PVPProfile RivalProfile() {
        PVPProfile profile = new PVPProfile(false, false);
        profile.HeroKey = "Hero2";
        profile.HeroLevel = 5;
        return profile;
    }

    /// <summary>What the selection screen does once the player has picked: back to the lobby.</summary>
    private static void FinishSelection() {
        Assert.Equal("SelectMenu", SceneManager.GetActiveScene().name);
        Assert.Equal(StartGameState.WaitingSetup, Manager.NetworkEventManager.StartGameState);
        Manager.SceneManager.OnClickContinue();
        // Sets the state that the selection screen would leave behind, because that screen is not
        // run here.
        Manager.NetworkEventManager.StartGameState = StartGameState.WaitingStartGame;
        TestGame.Run(2f);
        Assert.Equal("Lobby", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RandomMatchWaitsForARoomAndTheSecondPlayerShowsTheReadyPageOnBothSides() {
        OpenLobby();
        Assert.Equal(ClientState.JoinedLobby, Manager.PhotonNetworkManager.State);
        Assert.True(lobby.showLobby);
        Assert.False(TestGame.Find(root, "ReadyPage").activeSelf);

        UICamera.Click(GameObject.Find("RandomMatchButton"));
        TestGame.Run(0.2f);
        Assert.True(lobby.JoinRandomMatch);
        Assert.Null(Manager.PhotonNetworkManager.CurrentRoom);

        Opponent rival = new Opponent();
        rival.CreateRoom(1);
        TestGame.Run(0.2f);
        rival.Service();
        Assert.True(ReadyPageShown);
        Assert.False(lobby.JoinRandomMatch);
        // GameObject.Find returns only active objects, so this checks that the guest does not see
        // the Start button.
        Assert.False(GameObject.Find("StartButton") != null);
        Assert.Equal(2, rival.CurrentRoom.Players.Count);
        // A fresh client reads the room list, and the room shows both the host's name and the
        // game's name as ClientPlayer.
        Room listed = new List<Room>(new Opponent().RoomInfoList.Values)[0];
        Assert.Equal("Rival", listed.CustomProperties["HostPlayer"]);
        Assert.Equal(Manager.NetworkEventManager.PlayerName, listed.CustomProperties["ClientPlayer"]);
    }

    [Fact]
    public void AsHostTheProfilesAreSwappedAndStartRunsSetupThenTheGame() {
        OpenLobby();
        Opponent rival = MatchAsHost();
        Assert.True(ReadyPageShown);
        Assert.True(Manager.NetworkEventManager.ClientReady);
        Assert.True(GameObject.Find("StartButton").activeSelf);

        UICamera.Click(GameObject.Find("StartButton"));
        // Last services the opponent itself, so it sees the StartSetup request without running the
        // game first.
        Assert.NotNull(rival.Last(RequestManager.KEY_REQUEST_CODE, (byte)CustomRequest.StartSetup));
        TestGame.Run(2f);
        FinishSelection();
        Hashtable request = rival.Last(RequestManager.KEY_REQUEST_CODE, (byte)CustomRequest.PVPProfile);
        Assert.Equal("Hero1", ((PVPProfile)request[ParamKeyLobby.PVPProfile]).HeroKey);
        Assert.True(ReadyPageShown);

        // The opponent answers with its card, and reports its selection done.
        rival.Respond(CustomResponse.PVPProfile, Table(ParamKeyLobby.ReturnBool, true, ParamKeyLobby.PVPProfile, RivalProfile()));
        rival.Respond(CustomResponse.StartSetup, Table(ParamKeyLobby.ReturnBool, true));
        TestGame.Run(0.2f);
        Assert.Equal("Gale", Text(root, "EnemyName"));
        Assert.Equal("5", Text(root, "EnemyLevel"));
        // With both card and setup answered, the opponent is counted as waiting for the start.
        Assert.Equal(StartGameState.WaitingStartGame, Manager.NetworkEventManager.ClientStartState);

        UICamera.Click(GameObject.Find("StartButton"));
        Hashtable start = rival.Last(RequestManager.KEY_REQUEST_CODE, (byte)CustomRequest.SendStartGame);
        // ReturnBool is false on requests and true on successful answers.
        Assert.Equal(false, start[ParamKeyLobby.ReturnBool]);
        rival.Respond(CustomResponse.StartGame, Table(ParamKeyLobby.ReturnBool, true));
        TestGame.Run(2f);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        Assert.Equal(60f, Manager.UserProfileManager.PvpPoint);
    }

    [Fact]
    public void TheGuestBackFromSelectionFirstStillLetsTheHostStartTheMatch() {
        OpenLobby();
        Opponent rival = MatchAsHost();
        UICamera.Click(GameObject.Find("StartButton"));
        TestGame.Run(2f);
        // The guest reports its selection done while the host is still selecting.
        rival.Respond(CustomResponse.StartSetup, Table(ParamKeyLobby.ReturnBool, true));
        TestGame.Run(0.2f);
        FinishSelection();
        UICamera.Click(GameObject.Find("StartButton"));
        Assert.NotNull(rival.Last(RequestManager.KEY_REQUEST_CODE, (byte)CustomRequest.SendStartGame));
        rival.Respond(CustomResponse.StartGame, Table(ParamKeyLobby.ReturnBool, true));
        TestGame.Run(2f);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AsGuestTheHostsRequestsTakeItThroughSelectionAndIntoTheGame() {
        OpenLobby();
        Opponent rival = MatchAsGuest();
        Assert.False(Manager.PhotonNetworkManager.IsHost());

        rival.Request(CustomRequest.StartSetup, Table(ParamKeyLobby.ReturnBool, false));
        TestGame.Run(2f);
        FinishSelection();
        // After the guest's selection, it answers the host's setup request and sends its own card
        // request.
        Assert.NotNull(rival.Last(ResponseManager.KEY_RESPONSE_CODE, (byte)CustomResponse.StartSetup));
        Assert.NotNull(rival.Last(RequestManager.KEY_REQUEST_CODE, (byte)CustomRequest.PVPProfile));
        Assert.True(ReadyPageShown);

        rival.Request(CustomRequest.PVPProfile, Table(ParamKeyLobby.ReturnBool, false, ParamKeyLobby.PVPProfile, RivalProfile()));
        TestGame.Run(0.2f);
        Assert.Equal("Gale", Text(root, "EnemyName"));
        Hashtable answer = rival.Last(ResponseManager.KEY_RESPONSE_CODE, (byte)CustomResponse.PVPProfile);
        Assert.Equal(true, answer[ParamKeyLobby.ReturnBool]);
        Assert.Equal("Hero1", ((PVPProfile)answer[ParamKeyLobby.PVPProfile]).HeroKey);
        // The answer is a new table: it carries only a response code and not the request code it
        // was answering.
        Assert.False(answer.ContainsKey(RequestManager.KEY_REQUEST_CODE));
        Assert.False(GameObject.Find("StartButton") != null);

        rival.Request(CustomRequest.SendStartGame, Table(ParamKeyLobby.ReturnBool, false));
        TestGame.Run(2f);
        // The guest answers the start request with true and enters the game.
        Assert.Equal(true, rival.Last(ResponseManager.KEY_RESPONSE_CODE, (byte)CustomResponse.StartGame)[ParamKeyLobby.ReturnBool]);
        Assert.Equal("InGame", SceneManager.GetActiveScene().name);
        Assert.Equal(60f, Manager.UserProfileManager.PvpPoint);
    }

    [Fact]
    public void TheOpponentLeavingShowsItsAlertAndReturnsToTheList() {
        OpenLobby();
        Opponent rival = MatchAsHost();
        rival.OpLeaveRoom();
        TestGame.Run(1f);
        Assert.Equal("Your opponent has left.", PopupMessage());
        Assert.True(lobby.showLobby);
        // The opponent leaving resets its ready flag, and the game goes back to the lobby instead
        // of disconnecting.
        Assert.False(Manager.NetworkEventManager.ClientReady);
        Assert.Equal(ClientState.JoinedLobby, Manager.PhotonNetworkManager.State);
    }

    [Fact]
    public void TheOpponentLeavingDuringSelectionLeavesItsAlertOnceForTheLobby() {
        OpenLobby();
        Opponent rival = MatchAsHost();
        UICamera.Click(GameObject.Find("StartButton"));
        TestGame.Run(2f);
        rival.OpLeaveRoom();
        TestGame.Run(0.2f);
        FinishSelection();
        Assert.Equal("Your opponent has left.", PopupMessage());
        // Checks that only one alert is waiting after coming back from selection, though the leave
        // happened while the player was selecting.
        Assert.Equal(1, PopupCount());
        Assert.True(lobby.showLobby);

        UICamera.Click(TestGame.Find(GameObject.Find("PopupRoot"), "okButton"));
        TestGame.Load("Upgrade");
        Manager.SceneManager.OnClickBack();
        TestGame.Run(2f);
        // After the alert is confirmed and the lobby is entered again, the alert is not shown a
        // second time.
        Assert.Equal(0, PopupCount());
    }

    [Fact]
    public void AFailedConnectionWarnsOnceAndItsConfirmGoesToTheMap() {
        TestGame.Start();
        // Setting reachability before the lobby opens makes the first connection attempt fail.
        Application.internetReachability = NetworkReachability.NotReachable;
        TestGame.Scenes["Lobby"] = BuildLobby;
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
        TestGame.Load("Upgrade");
        Manager.SceneManager.OnClickBack();
        TestGame.Run(2f);
        Assert.Equal(ClientState.Disconnected, Manager.PhotonNetworkManager.State);
        Assert.Equal("Cannot connect to the game server.", PopupMessage());

        // A second connection attempt does not stack a second warning: the count stays at 1.
        Manager.PhotonNetworkManager.ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", "Me");
        TestGame.Run(1f);
        Assert.Equal(1, PopupCount());
        UICamera.Click(TestGame.Find(GameObject.Find("PopupRoot"), "okButton"));
        TestGame.Run(2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(false, 0, "Cannot connect to the game server.")]
    [InlineData(true, 2000, "The network is too slow for a versus game.")]
    [InlineData(true, 0, "Thunder needs more energy. Use Energy drink to refill it.")]
    public void RandomMatchIsCheckedBeforeAnyJoin(bool online, int roundTrip, string message) {
        OpenLobby();
        // A joinable room exists in every case, so a failed join can only come from the check
        // refusing it.
        new Opponent().CreateRoom(1);
        // Energy is low in all three cases, so each message shows which check runs first:
        // connection, then round-trip time, then energy.
        Manager.UserProfileManager.PvpPoint = 20f;
        if (!online) {
            Application.internetReachability = NetworkReachability.NotReachable;
        }
        Manager.PhotonNetworkManager.RoundTripTime = roundTrip;
        UICamera.Click(GameObject.Find("RandomMatchButton"));
        TestGame.Run(1f);
        Assert.Equal(message, PopupMessage());
        Assert.Null(Manager.PhotonNetworkManager.CurrentRoom);
        Assert.False(lobby.JoinRandomMatch);
    }

    [Fact]
    public void AFailedJoinShowsItsMessageAndReconnectsOnConfirm() {
        OpenLobby();
        Opponent rival = new Opponent();
        // Level 0 is a room for friends, not for random matching. Its HostPlayerID of "42" matches
        // the uid of the friend parsed below.
        rival.CreateRoom(0);
        lobby.FriendList.ParseFriendList(new ArrayList { Table("uid", 42.0, "name", "Rival", "pic_square", "p.png") });
        TestGame.Run(0.2f);
        // The opponent leaves after the room has been listed, so the Join press aims at a room
        // that has gone.
        rival.OpLeaveRoom();
        rival.Service();
        UICamera.Click(TestGame.Find(root, "JoinButton"));
        TestGame.Run(1f);
        Assert.Equal("Could not join the game.", PopupMessage());
        // A failed join leaves the game disconnected until the player confirms the message, and
        // then it reconnects to the lobby.
        Assert.Equal(ClientState.Disconnected, Manager.PhotonNetworkManager.State);

        UICamera.Click(TestGame.Find(GameObject.Find("PopupRoot"), "okButton"));
        TestGame.Run(1f);
        Assert.Equal(ClientState.JoinedLobby, Manager.PhotonNetworkManager.State);
    }

    [Fact]
    public void AFriendsRoomIsListedAndJoinedWithItsJoiningPopup() {
        OpenLobby();
        Opponent rival = new Opponent();
        rival.CreateRoom(0);
        // The uid is a double, and the name and picture fields match the layout ParseFriendList
        // reads.
        lobby.FriendList.ParseFriendList(new ArrayList { Table("uid", 42.0, "name", "Rival", "pic_square", "p.png") });
        TestGame.Run(0.2f);
        Assert.Equal("Rival", Text(root, "Name"));
        Assert.Equal("Join", Text(TestGame.Find(root, "JoinButton"), "Label"));

        UICamera.Click(TestGame.Find(root, "JoinButton"));
        // The joining popup is open straight after the click, and it closes once the join has
        // finished.
        Assert.Equal("Joining your friend's game...", PopupMessage());
        TestGame.Run(1f);
        rival.Service();
        Assert.Equal(0, PopupCount());
        Assert.True(ReadyPageShown);
        Assert.Equal(2, rival.CurrentRoom.Players.Count);
    }

    [Fact]
    public void ChallengeAndInviteShowTheirNotices() {
        OpenLobby();
        UICamera.Click(GameObject.Find("ChallengeButton"));
        Assert.Equal("Log in to Facebook to challenge your friends.", PopupMessage());
        TestGame.Run(1f);
        // Escape closes the open notice.
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(1f);
        Assert.Equal(0, PopupCount());
        // OnClick is called directly instead of through a click.
        TestGame.Find(root, "InviteButton").GetComponent<InviteFriendButton>().OnClick();
        Assert.Equal("Could not connect to Facebook.", PopupMessage());
    }

    [Fact]
    public void BackLeavesTheRoomFirstThenTheLobby() {
        OpenLobby();
        Opponent rival = MatchAsGuest();
        // The first Back press leaves the room but stays in the lobby and in PvP mode; the second,
        // by Escape, disconnects and goes to the map.
        UICamera.Click(GameObject.Find("BackButton"));
        TestGame.Run(0.5f);
        Assert.True(lobby.showLobby);
        Assert.Equal(ClientState.JoinedLobby, Manager.PhotonNetworkManager.State);
        Assert.Equal(GamePlayMode.PVP, Manager.UserProfileManager.GetSelectedProfile().GameMode);

        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Assert.Equal(ClientState.Disconnected, Manager.PhotonNetworkManager.State);
    }

    [Fact]
    public void BackWithoutAutoLoginLeavesARoomForFriends() {
        OpenLobby();
        Manager.UserProfileManager.PVPAutoLogin = false;
        UICamera.Click(GameObject.Find("BackButton"));
        TestGame.Run(2f);
        Assert.Equal("Map", SceneManager.GetActiveScene().name);
        Opponent rival = new Opponent();
        // A fresh client sees exactly one room: the one the game left open as host.
        Assert.Single(rival.RoomInfoList);
        Assert.True(Manager.PhotonNetworkManager.IsHost());
    }

    /// <summary>With or without the prefab's bounce tween, which Show and Hide do without.</summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLobbyPopupCountsDownThenAnswersTimesup(bool tween) {
        OpenLobby();
        if (!tween) {
            // Removes the bounce tween from the lobby popup prefab, the third one registered at
            // 392, so the same checks run without it.
            TestGame.Set(GameObject.Find("PopupRoot").GetComponent<PopupRoot>().preloadPopupList[2], "animationObject", null);
        }
        // A three-second countdown. The popup shows 3, then 2 after 1.2 s, and is destroyed 3 s
        // later, having sent Timesup to the callback.
        Hashtable attributes = Table("PopupIcon", "icon_caution", "Title", "Wait", "Message", "Looking for a player", "OKButtonLabel", "OK", "OKButtonVisible", "true", "CountDownSecond", "3");
        Definition def = new Definition("1");
        def.AttributeMap = attributes;
        // responses.Add is passed as the callback, so every answer the popup gives is recorded in
        // order.
        PopupController popup = Manager.PopupManager.ShowPopup(PopupType.Lobby, responses.Add, null, def);
        GameObject go = popup.gameObject;
        Assert.Equal("Wait", Text(go, "title"));
        Assert.Equal("icon_caution", TestGame.Find(go, "popupIcon").GetComponent<UISprite>().spriteName);
        Assert.Equal("3", Text(go, "countDownMessage"));
        Assert.Equal("OK", TestGame.Get<UILabel>(popup, "okButtonLabel").text);
        TestGame.Run(1.2f);
        Assert.Equal("2", Text(go, "countDownMessage"));
        TestGame.Run(3f);
        // Unity's overloaded == makes a destroyed object equal to null.
        Assert.True(go == null);
        Assert.Equal(PopupResponse.Timesup, responses[responses.Count - 1]);
    }

    [Fact]
    public void TheEnergyItemAsksThenAddsItsPointsAndUsesOne() {
        TestGame.Start();
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        profile.BeforeGameItemQty["CI20"] = 2;
        // The item count is saved before the lobby opens, so it is the stored value of 2 that the
        // popup shows as "x 2".
        profile.SaveBeforeGameItemQty();
        Manager.UserProfileManager.PvpPoint = 30f;
        TestGame.Scenes["Lobby"] = BuildLobby;
        profile.GameMode = GamePlayMode.PVP;
        TestGame.Load("Upgrade");
        Manager.SceneManager.OnClickBack();
        TestGame.Run(2f);
        Assert.True(TestGame.Find(root, "Arrow").activeSelf);
        Assert.True(GameObject.Find("EnergyItem").GetComponent<UISprite>().enabled);

        UICamera.Click(GameObject.Find("EnergyItem"));
        Assert.Equal("Use Energy drink to refill your energy?", PopupMessage());
        Assert.Equal("x 2", Text(GameObject.Find("PopupRoot"), "iconMessage"));
        TestGame.Run(1f);
        UICamera.Click(TestGame.Find(GameObject.Find("PopupRoot"), "okButton"));
        TestGame.Run(1f);
        // The drink takes energy from 30 to 60.
        Assert.Equal(60f, Manager.UserProfileManager.PvpPoint);
        // Reloading the profile shows that the item used was saved, and not only counted down in
        // memory.
        Manager.UserProfileManager.ReloadPVPProfile();
        Assert.Equal(1, Manager.UserProfileManager.GetSelectedProfile().BeforeGameItemQty["CI20"]);
    }

    [Fact]
    public void APendingVictoryGiftIsGrantedAndListedOnOpening() {
        TestGame.Start();
        int coins = Manager.UserProfileManager.GetSelectedProfile().Coins;
        // A pending reward waiting when the lobby opens is granted once: a popup titled Versus
        // victory shows x 200 coins, the coins are added, and the pending list is emptied.
        Manager.UserProfileManager.PendRewardList.Add("8");
        TestGame.Scenes["Lobby"] = BuildLobby;
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVP;
        TestGame.Load("Upgrade");
        Manager.SceneManager.OnClickBack();
        TestGame.Run(2f);
        GameObject popup = GameObject.Find("PopupRoot").GetComponentInChildren<RewardPopup>().gameObject;
        Assert.Equal("Versus victory", Text(popup, "title"));
        Assert.Equal("x 200", Text(popup, "Qty"));
        Assert.Equal(coins + 200, Manager.UserProfileManager.GetSelectedProfile().Coins);
        Assert.Empty(Manager.UserProfileManager.PendRewardList);
    }
}
