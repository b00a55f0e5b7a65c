/*
 * The battle's course, on the GameCore object. ProcessGameEnd records the result (playerWinLose,
 * also read as PlayerWinLose) and the versus coin bonus, then moves the GameCore state machine on
 * to the result. PauseInGame toggles the pause, which stops the game's clock. In versus,
 * HandleNetworkEvent, which it subscribes itself, notes an opponent who leaves in the state
 * machine's "playerDisconnect" variable, read when the rematch is asked; with the player's own
 * rematch question open (RetryPopupTicket), it closes it and shows the disconnect popup at once.
 * That popup's OK leaves the room and sends the state machine to the main page.
 */
using System.Collections;
using UnityEngine;

public class LevelManager : MonoBehaviour {
    public const string EVENT_GAME_END = "GameCore/GAME_END";
    public const string EVENT_GO_TO_MAIN_PAGE = "GameCore/GO_TO_MAIN_PAGE";

    public PlayerWinLose playerWinLose;

    /// <summary>
    /// The versus bonus coins, added to the base award of a win or a loss.
    /// </summary>
    public int PvpAwardPoint;

    /// <summary>
    /// The ticket of the player's own rematch question, 0 while none is open.
    /// </summary>
    public int RetryPopupTicket;

    private bool paused = false;

    public PlayerWinLose PlayerWinLose {
        get { return playerWinLose; }
    }

    void Start() {
        Manager.PhotonNetworkManager.EventHandler += HandleNetworkEvent;
    }

    void OnDestroy() {
        Manager.PhotonNetworkManager.EventHandler -= HandleNetworkEvent;
    }

    public void ProcessGameEnd(PlayerWinLose result) {
        playerWinLose = result;
        PvpAwardPoint = GetComponent<UnitManager>().UnitCounter.CalculatePVPAward(UnitOwner.Player);
        GetComponent<PlayMakerFSM>().Fsm.Event(EVENT_GAME_END);
    }

    public bool isGamePaused() {
        return paused;
    }

    public void PauseInGame() {
        paused = !paused;
        Time.timeScale = paused ? 0f : 1f;
    }

    public void HandleNetworkEvent(PhotonNetworkEvent e, object data) {
        if (e != PhotonNetworkEvent.PlayerDisconnected) {
            return;
        }
        GetComponent<PlayMakerFSM>().FsmVariables.GetFsmInt("playerDisconnect").Value = (int)data;
        if (RetryPopupTicket != 0) {
            Manager.PopupManager.HidePopup(RetryPopupTicket);
            RetryPopupTicket = 0;
            ShowDisconnectPopup((int)data);
        }
    }

    public void ShowDisconnectPopup(int player) {
        Localization text = Localization.instance;
        Hashtable attributes = new Hashtable();
        attributes.Add("Title", text.Get("txt_Warning"));
        attributes.Add("Message", text.Get("txt_OpponentDisconnectLobby"));
        attributes.Add("OKButtonLabel", text.Get("txt_Back"));
        attributes.Add("CloseButtonVisible", "false");
        attributes.Add("PopupIcon", "icon_caution");
        Definition def = new Definition(((int)PopupType.Massage).ToString());
        def.AttributeMap = attributes;
        Manager.PopupManager.ShowPopup(DisconnectPopupHandler, def);
    }

    private void DisconnectPopupHandler(PopupResponse response) {
        if (response == PopupResponse.Confirm) {
            Manager.PhotonNetworkManager.LeaveRoom();
            GetComponent<PlayMakerFSM>().Fsm.Event(EVENT_GO_TO_MAIN_PAGE);
        }
    }
}
