/*
 * Shows a lobby notice whose icon, title, message layout, buttons and optional countdown all come
 * from definition attributes. SetupPopUp applies the attributes in a fixed order: the button
 * labels first choose a layout, and the visibility flags come last and override it. Show and Hide
 * run the bounce tween forward or reversed, or call the end methods directly when no tween is
 * assigned. When CountDownSecond is set, FinishShow starts an iTween value tween that updates the
 * remaining seconds. On completion it hides the popup and marks it so that FinishHide answers
 * Timesup.
 */
using UnityEngine;
using System;
using System.Globalization;

public class LobbyPopup : PopupController
{
    public delegate void TimesUpHandler();

    private const float COUNT_DOWN_LIMIT = 60f;

    [SerializeField]
    private UISprite popupIcon;
    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel message;
    [SerializeField]
    private UISprite messageIcon;
    [SerializeField]
    private UILabel countDownMessage;
    [SerializeField]
    private UILabel iconMessage;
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
    private TweenScaleWithBounce animationObject;

    private Definition def;
    private Configuration config;

    /// <summary>
    /// Seconds parsed from CountDownSecond. It stays 0 when the attribute is absent, and then no
    /// countdown is started.
    /// </summary>
    private float countDownLimit;

    /// <summary>
    /// Set only by CompleteCountDown, and FinishHide sends Timesup only when it is true.
    /// </summary>
    private bool isCompleteCountDown;

    public TimesUpHandler timesupHandler;

    public override PopupType GetPopupType()
    {
        return PopupType.Lobby;
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Definition pDef)
    {
        SetupPopUp(pHandler, null, pDef);
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;

        //Optional element
        if (pDef.AttributeMap["PopupIcon"] != null)
        {
            popupIcon.spriteName = pDef.GetAttributeValue("PopupIcon");
            popupIcon.MakePixelPerfect();
        }
        else
        {
            // Without PopupIcon the icon widget is disabled rather than left showing its prefab
            // sprite.
            popupIcon.enabled = false;
        }
        
        if (pDef.AttributeMap["Title"] != null)
        {
            title.text = pDef.GetAttributeValue("Title");
        }
        else
        {
            title.text = " ";
        }

        if (pDef.AttributeMap["Message"] != null)
        {
            message.text = pDef.GetAttributeValue("Message");
        }
        
        if (pDef.AttributeMap["MessagePosition"] != null)
        {
            string[] pos = pDef.GetAttributeValue("MessagePosition").Split(',');
            if (pos.Length == 2)
            {
                // "x,y" places the message at z -1. Any other number of parts is ignored, and
                // float.Parse throws on non-numbers.
                message.transform.localPosition = new Vector3(float.Parse(pos[0], CultureInfo.InvariantCulture), float.Parse(pos[1], CultureInfo.InvariantCulture), -1);
            }
        }

        if (pDef.AttributeMap["MessageLineWidth"] != null)
        {
            int width = int.Parse(pDef.GetAttributeValue("MessageLineWidth"));
            message.lineWidth = width;
        }

        if (pDef.AttributeMap["MessagePivot"] != null)
        {
            // The parse ignores case, so "left" and "Left" both give UIWidget.Pivot.Left; unknown
            // names throw.
            UIWidget.Pivot pivot = (UIWidget.Pivot)Enum.Parse(typeof(UIWidget.Pivot), pDef.GetAttributeValue("MessagePivot"), true);          
            message.pivot = pivot;
        }
		
        if (pDef.AttributeMap["CountDownSecond"] != null)
        {
			// int.Parse rejects fractions such as "2.5", so the countdown is always a whole number
			// of seconds.
			countDownLimit = int.Parse(pDef.GetAttributeValue("CountDownSecond"));
            countDownMessage.text = countDownLimit.ToString();
        }
        else
        {
			countDownMessage.text = " ";
        }
		
        if (pDef.AttributeMap["MessageIcon"] != null)
        {
            messageIcon.spriteName = pDef.GetAttributeValue("MessageIcon");
            messageIcon.enabled = true;
        }
        else
        {
            messageIcon.enabled = false;
        }

        if (pDef.AttributeMap["IconMessage"] != null)
        {
            iconMessage.text = pDef.GetAttributeValue("IconMessage");
        }
        else
        {
            iconMessage.text = " ";
        }

        if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
        {
            // Layout for an OK-only notice: OK is centred and the close button shown. The cancel
            // object stays active, but its target is disabled and its label is blank.
            okButtonLabel.text = pDef.GetAttributeValue(KEY_OK_BTN_LABEL);
            
            //When has OK button only, move it to the center.
            okButton.transform.localPosition = new Vector3(0,0,0);

            closeButton.target.enabled = true;
            closeButton.gameObject.SetActive(true);

            cancelButton.target.enabled = false;
            cancelButton.gameObject.SetActive(true);
            cancelButtonLabel.text = " ";

        }

        // A cancel label switches to a two-button row, with cancel at x -120 and OK at x 120, and
        // hides the close button. This block runs after the OK block, so when both labels exist
        // this layout wins.
        if (pDef.AttributeMap["CancelButtonLabel"] != null)
        {
            cancelButton.transform.localPosition = new Vector3(-120,0,0);
            okButton.transform.localPosition = new Vector3(120,0,0);

            closeButton.target.enabled = false;
            closeButton.gameObject.SetActive(false);

            cancelButton.target.enabled = true;
            cancelButton.gameObject.SetActive(true);

            cancelButtonLabel.text = pDef.GetAttributeValue("CancelButtonLabel");
        }

        // The visibility flags run last, so they override whichever layout the labels chose.
        // bool.Parse accepts only true or false, in any letter case.
        if (pDef.AttributeMap["CloseButtonVisible"] != null)
        {
            bool visible = bool.Parse((string)pDef.AttributeMap["CloseButtonVisible"]);
            closeButton.target.enabled = visible;
            closeButton.gameObject.SetActive(visible);
        }
        if (pDef.AttributeMap["CancelButtonVisible"] != null)
        {
            bool visible = bool.Parse((string)pDef.AttributeMap["CancelButtonVisible"]);
            cancelButton.target.enabled = visible;
            cancelButton.gameObject.SetActive(visible);
            if (!visible)
            {
                cancelButtonLabel.text = " ";
            }
        }
        if (pDef.AttributeMap["OKButtonVisible"] != null)
        {
            bool visible = System.Boolean.Parse((string)pDef.AttributeMap["OKButtonVisible"]);
            okButton.target.enabled = visible;
            okButton.gameObject.SetActive(visible);
            if (!visible)
            {
                okButtonLabel.text = " ";
            }
        }
        
        isReady = true;
    }
    
    public override void Show()
    {
        this.GetComponent<UIPanel>().enabled = true;
        // The panel is enabled and the dimming plane activated, but the plane stays disabled until
        // FinishShow.
        screenPlane.enabled = false;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;

        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            animationObject.reverseTween = false;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        
        else
        {
            OnShowAnimationEnd();
        }
    }
    
    public override void Hide()
    {
        screenPlane.enabled = false;
        isReady = false;

        if (animationObject)
        {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnHideAnimationEnd";
            animationObject.reverseTween = true;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        
        else
        {
            OnHideAnimationEnd();
        }
    }
    
    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();

        if (countDownLimit > 0)
        {
            // The value runs from 0 to the limit over the same number of seconds, so it tracks
            // elapsed seconds. UpdateCountDown and CompleteCountDown are called by name on this
            // object.
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", countDownLimit, "time", countDownLimit, "easetype", iTween.EaseType.linear, "onupdate", "UpdateCountDown", "oncomplete", "CompleteCountDown"));
        }
    }
    
    public override void FinishHide()
    {
        this.GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();

        // Only a finished countdown sets the flag, so other ways of closing give no Timesup
        // response here.
        if(isCompleteCountDown && responseHandler != null)
        {
            responseHandler.Invoke(PopupResponse.Timesup);
        }
        Destroy(this.gameObject);
    }

    private void UpdateCountDown(float value)
    {
        // Shows the remaining whole seconds. With a 10 second limit and a value of 3.6 it shows
        // "6", and Math.Max keeps it from going below 0.
        countDownMessage.text = Math.Max(0, countDownLimit - value).ToString("0");
    }
    
    public void CompleteCountDown()
    {
        // Flags the countdown as finished, which FinishHide turns into the Timesup response, and
        // hides the popup.
        isCompleteCountDown = true;
        Hide();
    }

}
