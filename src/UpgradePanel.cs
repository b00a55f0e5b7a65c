/*
 * Runs an upgrade screen. Start sets the stage label for PVE play, hides the Amazon shopping and
 * free-coins offerwall entries depending on the store and offerwall availability, and moves the
 * coin display. OnEnable wires the button release events and the Amazon shopping callbacks, and
 * OnDisable removes them. Clicking the Amazon button reads category, search term and exchange rate
 * overrides from the Muneris cargo table, then opens the shopping popup. A purchase response turns
 * the returned amounts into a gem count, passes its negation to the upgrade manager's Purchase,
 * and shows a confirmation popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradePanel : MonoBehaviour {
    [SerializeField] private UISprite freeCoinsBtn;
    [SerializeField] private UILabel freeCoinsLabel;
    [SerializeField] private UIButtonEventDispatcher continueButton;
    [SerializeField] private UIButtonEventDispatcher backButton;
    [SerializeField] private UIButtonEventDispatcher amazonButton;
    [SerializeField] private Transform coinInfo;
    [SerializeField] private UILabel stageLabel;

    void Start () {
        var dungeon = Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon;
        var stage = Manager.UserProfileManager.GetSelectedProfile().CurrentStage;
        var stageLevel = Manager.DungeonConfig.GetStageLevel(dungeon, stage);
        // Only PVE play shows a stage number; other modes hide the label instead of leaving stale
        // text.
        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
            stageLabel.text = Localization.instance.Get("txt_StageNum") + " " + stageLevel;
        } else {
            stageLabel.enabled = false;
        }

        // On the Amazon store the button starts hidden while AmazonShopping initializes, and it
        // only appears once HandleServiceStatusResponseHandler receives true.
        if (Manager.CurrentStore == Manager.Store.Amazon.ToString()) {
            if (amazonButton != null) {
                amazonButton.gameObject.SetActiveRecursively(false);
                AmazonShopping.Initialize();
            }
            if (coinInfo != null) {
                // Only the x coordinate changes, to 30; y and z are kept.
                coinInfo.localPosition = new Vector3(30f, coinInfo.localPosition.y, coinInfo.localPosition.z);
            }
        } else {
            if (amazonButton != null) {
                amazonButton.gameObject.SetActiveRecursively(false);
            }
        }

        // The free-coins entry is hidden when there is no offerwall or the store is Amazon.
        if (!Manager.MunerisController.HasOfferwall() || Manager.CurrentStore == Manager.Store.Amazon.ToString()) {
            freeCoinsBtn.enabled = false;
            freeCoinsLabel.enabled = false;
            // Disabling the collider two parents up stops taps on the hidden entry, not just its
            // drawing.
            freeCoinsBtn.transform.parent.parent.collider.enabled = false;
        } else if (coinInfo != null) {
            coinInfo.localPosition = new Vector3(30f, coinInfo.localPosition.y, coinInfo.localPosition.z);
        }
    }

    void Update () {
        // Escape also reports the Android back key in Unity; an open popup is closed before the
        // scene is asked to go back.
        if (Input.GetKeyDown(KeyCode.Escape)) {
			PopupManager popupManager = Manager.PopupManager;
			if (popupManager.IsShowing) {
				popupManager.HideLastPopup();
			} else {
				Manager.SceneManager.OnClickBack();
			}
        }
    }

    void OnEnable() {
        continueButton.ReleaseHandler += OnClickContinue;
        backButton.ReleaseHandler += OnClickBack;
        // The Amazon handlers are only added on the Amazon store. OnDisable removes them every
        // time, and removing a delegate that was never added is a no-op for C# events.
        if (Manager.CurrentStore == Manager.Store.Amazon.ToString()) {
            amazonButton.ReleaseHandler += OnClickAmazon;
            AmazonShoppingManager.ServiceStatusResponseHandler += HandleServiceStatusResponseHandler;
            AmazonShoppingManager.PurchaseResponseHandler += HandlePurchaseResponse;
        }
    }

    void OnDisable() {
        continueButton.ReleaseHandler -= OnClickContinue;
        backButton.ReleaseHandler -= OnClickBack;
        amazonButton.ReleaseHandler -= OnClickAmazon;
        AmazonShoppingManager.ServiceStatusResponseHandler -= HandleServiceStatusResponseHandler;
        AmazonShoppingManager.PurchaseResponseHandler -= HandlePurchaseResponse;
    }

    public void OnClickContinue(GameObject sender) {
        Manager.SceneManager.OnClickContinue();
    }

    public void OnClickBack(GameObject sender) {
        Manager.SceneManager.OnClickBack();
    }

    public void FreeGemPressed() {
        Debug.Log("on FreeGemPressed!!!");
        Manager.MunerisController.ShowOfferwall();
    }

    public void OnClickAmazon(GameObject sender) {
        // These defaults stay in effect when the cargo has no "amazonShopping" entry or lacks a
        // key.
        string category = "all";
        string searchTerm = "thor";
        float exchangeRate = 1f;
        Hashtable cargo = Muneris.Muneris.Instance.getCargo();
        foreach(string key1 in cargo.Keys) {
            Debug.Log("Amazon Shopping Key: " + key1);
            if (key1 == "amazonShopping") {
                IDictionary amazonShopping = (IDictionary)cargo[key1];
                foreach(string key2 in amazonShopping.Keys) {
                    Debug.Log("Amazon Shopping Data Key: " + key2);
                    switch(key2)
                    {
                        case "category":
                            category = (string)amazonShopping[key2];
                            break;
                        case "searchTerm":
                            searchTerm = (string)amazonShopping[key2];
                            break;
                        case "exchangeRate":
                            // The value goes through ToString so that boxed numbers and strings
                            // both parse; text that is not a number makes float.Parse throw.
                            exchangeRate = float.Parse(amazonShopping[key2].ToString());
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        AmazonShopping.SetCategory(category);
        AmazonShopping.SetSearchTerm(searchTerm);
        // The cargo rate is scaled by 0.04 before it is handed over, so a rate of 2.5 becomes 0.1.
        AmazonShopping.SetExchangeRate(exchangeRate * 0.04f);
        AmazonShopping.SetCurrency("Gems");
        AmazonShopping.ShowPopup();
    }

    public void HandleServiceStatusResponseHandler(bool value) {
        if (value && amazonButton != null) {
            amazonButton.gameObject.SetActiveRecursively(true);
        }
    }

    public void HandlePurchaseResponse(List<float> values) {
        // The exchange rate is read from the cargo again on every response, falling back to 1.
        float exchangeRate = 1f;
        Hashtable cargo = Muneris.Muneris.Instance.getCargo();
        foreach(string key1 in cargo.Keys) {
            if (key1 == "amazonShopping") {
                IDictionary amazonShopping = (IDictionary)cargo[key1];
                foreach(string key2 in amazonShopping.Keys) {
                    switch(key2)
                    {
                        case "exchangeRate":
                            Debug.Log("HandlePurchaseResponse: " + amazonShopping[key2].ToString());
                            exchangeRate = float.Parse(amazonShopping[key2].ToString());
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        int price = 0;
        foreach(float value in values) {
            // Each amount is truncated on its own before summing. With values 100 and 30 and a
            // rate of 1, this gives 4 + (int)1.2 = 5.
            price += (int)(value * 0.04f * exchangeRate);
        }
        // An empty list or amounts that truncate to zero give no Purchase call and no popup.
        if (price > 0) {
            Localization l = Localization.instance;
            Hashtable newAttributes = new Hashtable();
            newAttributes.Add("Title", l.Get("txt_IAPSuccessTitle"));
			
			// The gem count is passed negated, with the Gems unit.
			Manager.UpgradeManager.Purchase(BuyUnit.Gems, -price);
			
            // The price is filled into the localized format text for the message.
            newAttributes.Add("Message", string.Format(l.Get("txt_ReceivedGems"), price));
            newAttributes.Add("PopupIcon", "icon_caution");
            newAttributes.Add("OKButtonLabel", " ");
            newAttributes.Add("CancelButtonVisible", "False");
            newAttributes.Add("CloseButtonVisible", "false");
            // Every purchase popup uses the same definition id, "1".
            const int sampleShowID = 1;
            string newShowID = sampleShowID.ToString();
            Definition popupDef = new Definition(newShowID);
            popupDef.AttributeMap = newAttributes;
			Manager.PopupManager.ShowPopup(null, popupDef);
        }
    }
}
