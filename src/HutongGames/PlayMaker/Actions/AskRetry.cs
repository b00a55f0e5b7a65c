/*
 * Runs the play-again exchange after an online battle, and skips it for Adventure and FakePVP.
 * OnEnter shows a Yes/No popup, or the disconnect popup when a player has left. PressRetryPopup
 * turns the player's answer into one retry message, an analytics event and the FINISHED event.
 * HandleRetryRequest listens for the opponent's retry message and reopens the same popup when the
 * opponent wants a rematch. The retryRequestSent flag is set once this side answers, so this side
 * sends at most one answer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
        
    /// <summary>
    /// Ask Retry
    /// </summary>
    [ActionCategory("Game Logic - Main Game")]
    [Tooltip("Ask Retry")]
    public class AskRetry : FsmStateAction {
        /// <summary>
        /// Owner object whose LevelManager shows the disconnect popup and keeps the ticket of the
        /// retry popup.
        /// </summary>
        [RequiredField]
        [CheckForComponent(typeof(LevelManager))]
        [Tooltip("Level Manager")]
        public FsmOwnerDefault gameObject;

        private const string EVENT_NAME_GO_TO_MAINPAGE = "GameCore/GO_TO_MAIN_PAGE";

        private const string EVENT_NAME_FINISHED = "FINISHED";

        private LevelManager levelManager;

        /// <summary>
        /// Becomes true after this side sends its answer, and nothing resets it, so SendRetryRequest
        /// is called at most once per action instance.
        /// </summary>
        private bool retryRequestSent = false;

        /// <summary>
        /// Kept across calls so a second ShowRetryPoup call reuses the open popup and does not
        /// stack a new one.
        /// </summary>
        private PopupController retryPopup = null;

        /// <summary>
        /// Zero means both players are still connected; any other value is passed to
        /// LevelManager.ShowDisconnectPopup and stops the retry question.
        /// </summary>
        public FsmInt playerDisconnect;

        /// <summary>
        /// True when the opponent asked first, which only changes the popup text.
        /// </summary>
        public FsmBool receiveRetryRequest;

        private string energyDisplayKey = string.Empty;

        /// <summary>
        /// Detaches the opponent-message handler that OnEnter attaches; OnExit does the same.
        /// </summary>
        public override void Reset() {
            Manager.PhotonNetworkManager.CustomEventHandler -= HandleRetryRequest;
        }

        public override void OnExit() {
            Reset();
        }

        public override void OnEnter() {
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            levelManager = go.GetComponent<LevelManager>();

            //cos test level has no item definition
            Definition itemDef = null;
            if (itemDef != null && itemDef.AttributeMap["name"] != null) {
                energyDisplayKey = (string)itemDef.AttributeMap["name"];
            }


            // Attached before the mode checks, so the handler stays live in every mode until the
            // state exits.
            Manager.PhotonNetworkManager.CustomEventHandler += HandleRetryRequest;

            // Modes without a live opponent have nobody to ask, so the state finishes at once.
            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.Adventure ||
                 Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP) {
                Fsm.Event(EVENT_NAME_FINISHED);
                return;
            }

            // The state stays active without firing an event; the disconnect popup drives the flow
            // from here.
            if (playerDisconnect.Value != 0) {
                levelManager.ShowDisconnectPopup(playerDisconnect.Value);
                return;
            }



            // show poup to player and wait response
            Localization localization = Localization.instance;
            // Either way the same popup and the same PressRetryPopup callback are used; only the
            // message differs.
            if (receiveRetryRequest.Value) {
                ShowRetryPoup(localization.Get("txt_OpponentAskRetry"));
            } else {
                ShowRetryPoup(localization.Get("txt_AskRetry"));
                // Only the player's own question is recorded on LevelManager.
                levelManager.RetryPopupTicket = retryPopup.showTicket;
            }
        }

        public void ShowRetryPoup(string message) {
            // model param
            Hashtable definitionParamater = new Hashtable();
            definitionParamater.Add("Title", " ");
            definitionParamater.Add("Message", message);
            definitionParamater.Add("OKButtonLabel", Localization.instance.Get("txt_Yes"));
            definitionParamater.Add("CancelButtonLabel", Localization.instance.Get("txt_No"));
            definitionParamater.Add("CloseButtonVisible", "false");
            definitionParamater.Add("PopupIcon", "icon_caution");

            string internalKey = ((int)PopupType.Massage).ToString();
            Definition popupDef = new Definition(internalKey);
            popupDef.AttributeMap = definitionParamater;
            // If the opponent's message arrives while the popup is open, SetupPopUp replaces its
            // text and callback in place.
            if (retryPopup == null) {
                retryPopup = Manager.PopupManager.ShowPopup(PressRetryPopup, popupDef);
            } else {
                retryPopup.SetupPopUp(PressRetryPopup, popupDef);
            }

        }

        public void PressRetryPopup(PopupResponse response) {
            switch (response) {
                case PopupResponse.Confirm:
                    Debug.Log("confirm called");

                    // Detached as soon as Yes is pressed, so LevelManager stops handling network
                    // events whether or not the rematch can start.
                    Manager.PhotonNetworkManager.EventHandler -= levelManager.HandleNetworkEvent;

                    // Without enough PvP points the player cannot rematch, so this branch answers
                    // "no" to the opponent and shows a warning instead.
                    if (!Manager.UserProfileManager.EnoughPvpPoint()) {
                        Localization localization = Localization.instance;
                        Manager.PopupManager.HidePopup(retryPopup.showTicket);
                        Hashtable definitionParamater = new Hashtable();
                        definitionParamater.Add("Title", localization.Get("txt_Warning"));

                        Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(Manager.UserProfileManager.GetSelectedProfile().IngameHeroKey);
                        definitionParamater.Add("Message", string.Format(localization.Get("txt_EnergyNotEnough"), localization.Get((string)heroDef.AttributeMap["name"]), localization.Get(energyDisplayKey)));
                        definitionParamater.Add("OKButtonLabel", "Close");
                        definitionParamater.Add("CloseButtonVisible", "false");
                        definitionParamater.Add("PopupIcon", "icon_caution");

                        string internalKey = ((int)PopupType.Massage).ToString();
                        Definition popupDef = new Definition(internalKey);
                        popupDef.AttributeMap = definitionParamater;
                        // FINISHED is not fired here; PressEPWarningPopup fires it when the
                        // warning is confirmed.
                        Manager.PopupManager.ShowPopup(PressEPWarningPopup, popupDef);

                        // send retry reqeust before leave room
                        if (!retryRequestSent) {
                            SendRetryRequest(false);
                        }

                        Dictionary<string, string> noEnergyChoice = new Dictionary<string, string>();
                        noEnergyChoice.Add("choice", "yes but not enough energy");
                        Muneris.Appevent.AppEvents.report("pvp_retry").setParameters(noEnergyChoice).execute();
                        return;
                    }

                    // Sends a "yes" only if this side has not yet sent or received a retry
                    // message.
                    if (!retryRequestSent) {
                        SendRetryRequest(true);
                    }

                    Dictionary<string, string> yesChoice = new Dictionary<string, string>();
                    yesChoice.Add("choice", "yes");
                    Muneris.Appevent.AppEvents.report("pvp_retry").setParameters(yesChoice).execute();
                    //count down and wait opponent reply
                    Fsm.Event(EVENT_NAME_FINISHED);
                    break;
                // A "no" is sent, analytics are reported, and only then is the room left, so the
                // message goes out while still in the room.
                case PopupResponse.Cancel:
                    if (!retryRequestSent) {
                        SendRetryRequest(false);
                    }
                    Dictionary<string, string> noChoice = new Dictionary<string, string>();
                    noChoice.Add("choice", "no");
                    Muneris.Appevent.AppEvents.report("pvp_retry").setParameters(noChoice).execute();

                    Manager.PhotonNetworkManager.EventHandler -= levelManager.HandleNetworkEvent;
                    Manager.PhotonNetworkManager.LeaveRoom();
                    Fsm.Event(EVENT_NAME_FINISHED);
                    break;
                // The close button is hidden (CloseButtonVisible is "false"), and a Close response
                // is ignored.
                case PopupResponse.Close:
                    break;
            }
        }

        /// <summary>
        /// Only Confirm moves the state machine on, after the energy warning.
        /// </summary>
        public void PressEPWarningPopup(PopupResponse response) {
            switch (response) {
                case PopupResponse.Confirm:
                    Fsm.Event(EVENT_NAME_FINISHED);
                    break;
                case PopupResponse.Cancel:
                    break;
                case PopupResponse.Close:
                    break;
            }
        }

        /// <summary>
        /// Sets the guard flag first, so any later press or incoming message sees that an answer is
        /// already out.
        /// </summary>
        public void SendRetryRequest(bool retry) {
            retryRequestSent = true;

            Hashtable ht = new Hashtable();
            ht.Add(ParamKeyRetry.Retry, retry);
            Manager.RequestManager.SendRequestRetryResult(ht);
        }

        /// <summary>
        /// Ignores custom events that are not retry requests, and logs payloads that lack the retry
        /// key.
        /// </summary>
        public void HandleRetryRequest(byte eventCode, Hashtable evData) {
            if (!Manager.RequestManager.CheckCustomRequestCode(CustomRequest.Retry, evData)) {
                return;
            }

            if (!evData.ContainsKey((byte)ParamKeyRetry.Retry)) {
                Debug.Log("ParamKeyRetry.Retry not found");
                return;
            }

            bool retry = (bool)evData[(byte)ParamKeyRetry.Retry];


            // When this side has already answered, the opponent's message changes nothing here;
            // otherwise only a "yes" reopens the popup.
            if (!retryRequestSent) {
                if (retry) {
                    ShowRetryPoup(Localization.instance.Get("txt_OpponentAskRetry"));
                }
            }
        }
    }

}
