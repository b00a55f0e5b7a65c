/*
 * Builds a reward or message popup from a definition's attribute map and plays its open and close
 * animation. SetupPopUp runs first and reads optional keys for icon, title, message, button layout
 * and visibility, and a list of rewarded items. It turns each item into a prefab instance laid out
 * across a fixed-width row. Show and Hide point the bounce tween at the matching end handler,
 * falling back to a direct call when no tween is set. FinishShow then enables the backdrop, and
 * FinishHide disables everything and destroys the popup object, so each instance is shown once.
 */
using System.Globalization;
using UnityEngine;

public class RewardPopup : PopupController {
    #region constant variables
    /// <summary>
    /// Value format is "icon,qty;" entries separated by ';', where each entry's parts are read by
    /// INDEX_REWARD_ICON and INDEX_REWARD_QTY below.
    /// </summary>
    public const string KEY_REWARDED_ITEM = "RewardedItem";
    public const int INDEX_REWARD_ICON = 0;
    public const int INDEX_REWARD_QTY  = 1;
    #endregion

    #region public variables
    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel message;
    [SerializeField]
    private UILabel bottomMessage;
    [SerializeField]
    private UILabel okButtonLabel;
    [SerializeField]
    private UILabel cancelButtonLabel;
    [SerializeField]
    private UIImageButton okButton;
    [SerializeField]
    private UIImageButton cancelButton;
    [SerializeField]
    private UIImageButton closeButton;
    [SerializeField]
    private Transform itemPanel;
    [SerializeField]
    private GameObject itemPrefab;
    [SerializeField]
    private TweenScaleWithBounce animationObject;
    #endregion

    #region private variables
    [SerializeField]
    private PopupType popupType = PopupType.Massage;
    private Configuration config;
    /// <summary>
    /// Total horizontal span in local units across which reward items are spread, centred on the
    /// panel origin.
    /// </summary>
    private int ITEM_PANEL_WIDTH = 350;
    #endregion

    #region public functions
    public override PopupType GetPopupType() {
        return popupType;
    }

    /// <summary>
    /// Each attribute is optional: AttributeMap is indexed directly, and a missing key yields null,
    /// so that widget keeps its prefab setup. The "x,y" values go through float.Parse, which throws
    /// on a malformed number. A value with other than two comma parts is ignored.
    /// </summary>
    public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {
        responseHandler = pHandler;

        if(pDef.AttributeMap["PopupPosition"] != null) {
            string[] strArr = pDef.GetAttributeValue("PopupPosition").Split(',');
            if(strArr.Length == 2) {
                animationObject.transform.localPosition = new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), -1);
            }
        }

        if(icon != null) {
            if(pDef.AttributeMap["PopupIcon"] != null) {
                icon.spriteName = pDef.GetAttributeValue("PopupIcon");
                icon.MakePixelPerfect();
            }
            else {
                // Without a PopupIcon key the icon sprite is hidden instead of showing the
                // prefab's default.
                icon.enabled = false;
            }

            if(pDef.AttributeMap["PopupIconPosition"] != null) {
                string[] strArr = pDef.GetAttributeValue("PopupIconPosition").Split(',');
                if(strArr.Length == 2) {
                    icon.transform.localPosition = new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), -1f);
                }
            }

        }

        if(title) {
            if(pDef.AttributeMap["Title"] != null) {
                title.text = pDef.GetAttributeValue("Title");
            }

            if(pDef.AttributeMap["TitlePosition"] != null) {
                string[] strArr = pDef.GetAttributeValue("TitlePosition").Split(',');
                if(strArr.Length == 2) {
                    title.transform.localPosition = new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), -3f);
                }
            }
        }
        if(message) {
            if (pDef.AttributeMap["Message"] != null) {
                message.text = pDef.GetAttributeValue("Message");
            }

            if (pDef.AttributeMap["MessagePosition"] != null) {
                string[] strArr = pDef.GetAttributeValue("MessagePosition").Split(',');
                if (strArr.Length == 2) {
                    message.transform.localPosition = new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), -3);
                }
            }

            if(pDef.AttributeMap["MessageScale"] != null) {
                string[] strArr = pDef.GetAttributeValue("MessageScale").Split(',');
                if(strArr.Length == 2) {
                    message.transform.localScale = new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), 1);
                }
            }

            if(pDef.AttributeMap["MessageLineWidth"] != null) {
                int lineWidth = int.Parse(pDef.GetAttributeValue("MessageLineWidth"));
                message.lineWidth = lineWidth;
            }

            if(pDef.AttributeMap["MessagePivot"] != null) {
                // Case-insensitive parse, so "center" and "Center" both match, while a name that
                // is not a Pivot member throws.
                UIWidget.Pivot pivot = (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot), pDef.GetAttributeValue("MessagePivot"), true);
                message.pivot = pivot;
            }
        }

        if(bottomMessage && pDef.AttributeMap["BottomMessage"] != null) {
            Debug.Log(pDef.GetAttributeValue("BottomMessage"));
            bottomMessage.text = pDef.GetAttributeValue("BottomMessage");
        }

        if(okButton != null) {
            // Giving an OK label centres the OK button and activates the cancel object with its
            // target disabled and a blank label. The cancel block further down can then reposition
            // both.
            if(pDef.AttributeMap[KEY_OK_BTN_LABEL] != null) {
                okButtonLabel.text = pDef.GetAttributeValue(KEY_OK_BTN_LABEL);
                okButton.transform.localPosition = Vector3.zero;
                if(cancelButton != null) {
                    cancelButton.target.enabled = false;
                    cancelButton.gameObject.SetActive(true);
                    cancelButtonLabel.text = " ";
                }
            }

            if(pDef.AttributeMap["OKButtonVisible"] != null) {
                // bool.Parse accepts "true" or "false" in any case. The OK label is blanked
                // whichever value is given, so this key overrides a label set just above.
                bool isVisible = bool.Parse((string)pDef.AttributeMap["OKButtonVisible"]);
                okButton.target.enabled = isVisible;
                okButton.gameObject.SetActive(isVisible);
                okButtonLabel.text = " ";
            }

            if(pDef.AttributeMap["OKButtonPosition"]!= null) {
                string[] strArr = pDef.GetAttributeValue("OKButtonPosition").Split(',');
                if(strArr.Length == 2) {
                    okButton.transform.localPosition = new Vector3(float.Parse(strArr[0], CultureInfo.InvariantCulture), float.Parse(strArr[1], CultureInfo.InvariantCulture), 0f);
                }
            }
        }
        if(cancelButton != null) {
            // This runs after the OK block, so a CancelButtonLabel overrides the centring and
            // places OK at x=120 and cancel at x=-120. It also moves okButton directly.
            if(pDef.AttributeMap["CancelButtonLabel"] != null) {
                cancelButton.target.enabled = true;
                cancelButton.gameObject.SetActive(true);
                cancelButtonLabel.text = pDef.GetAttributeValue("CancelButtonLabel");
                if(okButton != null) {
                    okButton.transform.localPosition = new Vector3(120, 0, 0);
                }
                cancelButton.transform.localPosition = new Vector3(-120, 0, 0);
            }
            if(pDef.AttributeMap["CancelButtonVisible"] != null) {
                bool isVisible = bool.Parse((string)pDef.AttributeMap["CancelButtonVisible"]);
                cancelButton.target.enabled = isVisible;
                cancelButton.gameObject.SetActive(isVisible);
                cancelButtonLabel.text = " ";
            }
        }

        if(closeButton != null && pDef.AttributeMap["CloseButtonVisible"] != null) {
            bool isVisible = bool.Parse((string)pDef.AttributeMap["CloseButtonVisible"]);
            closeButton.target.enabled = isVisible;
            closeButton.gameObject.SetActive(isVisible);
        }

        if(pDef.AttributeMap[KEY_REWARDED_ITEM] != null) {
            string[] strItemArr = pDef.GetAttributeValue(KEY_REWARDED_ITEM).Split(';');
            // The last segment after the final ';' is never read, so the string is expected to end
            // with ';'. For example, "a,3;b,5;" splits into three parts and yields two items. An
            // entry without exactly one comma is skipped, yet it still takes its slot index.
            for(int i = 0; i < strItemArr.Length-1; i++) {
                string[] strArr = strItemArr[i].Split(',');
                if(strArr.Length == 2) {
                    GameObject itemInstance = Instantiate(itemPrefab);
                    UISprite itemIcon = itemInstance.GetComponentInChildren<UISprite>();
                    itemIcon.spriteName = strArr[INDEX_REWARD_ICON];
                    UILabel itemQty = itemInstance.GetComponentInChildren<UILabel>();
                    itemQty.text = "x " + strArr[INDEX_REWARD_QTY];
                    itemInstance.transform.parent = itemPanel;
                    itemInstance.transform.localScale = Vector3.one;
                    Vector3 localPosition = Vector3.zero;
                    if(strItemArr.Length > 2)
                    {
                        // Uses integer division. With four items, Length is 5, so 350/3 is 116 and
                        // the x values are -175, -59, 57 and 173. With two items, Length is 3 and
                        // x is -175 and 175. A single item, where Length is 2, sits at 0.
                        localPosition.x = i * (ITEM_PANEL_WIDTH / (strItemArr.Length - 2)) - ITEM_PANEL_WIDTH / 2;
                    }
                    else
                    {
                        localPosition.x = 0;
                    }

                    itemInstance.transform.localPosition = localPosition;
                }
            }
        }

        // Marks setup complete. Show clears this again until the open animation has finished.
        isReady = true;
    }

    public override void Show() {
        GetComponent<UIPanel>().enabled = true;
        // The backdrop object is activated but its sprite stays off while the tween plays.
        // FinishShow turns it on.
        screenPlane.enabled = false;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;
        if(animationObject) {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            animationObject.reverseTween = false;
            // Reset before enabling restarts the tween from its start, so a repeated Show replays
            // the full animation.
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else {
            OnShowAnimationEnd();
        }
    }

    public override void Hide() {
        screenPlane.enabled = false;
        isReady = false;
        if(animationObject) {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnHideAnimationEnd";
            animationObject.reverseTween = true;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else {
            OnHideAnimationEnd();
        }
    }

    public override void FinishShow() {
        screenPlane.enabled = true;
        base.FinishShow();
    }

    public override void FinishHide() {
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();
        // The popup destroys itself after hiding, so showing it again needs a fresh instance and a
        // new SetupPopUp.
        Destroy(this.gameObject);
    }
    #endregion
}
