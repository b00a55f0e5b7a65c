/*
 * Fills its labels and button layout from a Definition's AttributeMap and plays a
 * scale-with-bounce tween to show and hide. Once hidden, it destroys its own GameObject. The
 * two-argument setup can start a coroutine that downloads an image from imgUrl into bannerImg. The
 * three-argument setup only sets the title and arranges the OK, Cancel and Close buttons. Both
 * setups set isReady, and Show and Hide clear it. A confirm, cancel or close press is ignored
 * while its button's GameObject is inactive in the hierarchy.
 */
using UnityEngine;
using System.Collections;

/**
 * Fairly generic 
 */
public class BannerPopup : PopupController
{
    [SerializeField] private UISprite screenPlane;
    [SerializeField] private UISlicedSprite backgound;
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel imageTitle;
    [SerializeField] private UILabel message;
    [SerializeField] private UILabel okButtonLabel;
    [SerializeField] private UILabel cancelButtonLabel;
    [SerializeField] private UIImageButton okButton;
    [SerializeField] private UIImageButton cancelButton;
    [SerializeField] private UIImageButton closeButton;
    [SerializeField] private TweenScaleWithBounce animationObject;
    [SerializeField] private UITexture bannerImg;
    [SerializeField] private UISprite image;

    /// <summary>
    /// Returned by GetPopupType; the default can be changed per prefab in the inspector.
    /// </summary>
    [SerializeField] private PopupType popupType = PopupType.Massage;

    private Configuration config;

    /// <summary>
    /// Hold the downloaded texture and its material; each LoadTexture run replaces them.
    /// </summary>
    private Material mMat;
    private Texture2D mTex;

    public override PopupType GetPopupType()
    {
        return popupType;
    }

    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        responseHandler = pHandler;
        title.text = " ";
        message.text = " ";

        // Each step runs only when its key maps to a non-null value. The download started here
        // finishes frames later, after isReady is already true.
        if (pDef.AttributeMap["imgUrl"] != null)
        {
            StartCoroutine(LoadTexture((string)pDef.AttributeMap["imgUrl"]));
            // Sprite, image title and background stay hidden whether or not the download yields a
            // texture.
            image.enabled = false;
            imageTitle.enabled = false;
            backgound.enabled = false;
        }
        if (pDef.AttributeMap["bannerImgName"] != null)
        {
            // Set even when imgUrl has hidden the sprite above.
            image.spriteName = (string)pDef.AttributeMap["bannerImgName"];
        }
        if (pDef.AttributeMap["Message"] != null)
        {
            message.text = pDef.GetAttributeValue("Message");
        }
        if (pDef.AttributeMap["ImgTitle"] != null)
        {
            imageTitle.text = pDef.GetAttributeValue("ImgTitle");
        }
        if (pDef.AttributeMap["Title"] != null)
        {
            title.text = pDef.GetAttributeValue("Title");
        }
        // Only the key's presence counts, not its value: Close is shown, and Cancel is active but
        // with its target disabled and a blank label.
        if (pDef.AttributeMap["OKButtonVisible"] != null)
        {
            closeButton.target.enabled = true;
            closeButton.gameObject.SetActive (true);
            cancelButton.target.enabled = false;
            cancelButton.gameObject.SetActive (true);
            cancelButtonLabel.text = " ";
        }
        if (closeButton != null && pDef.AttributeMap["CloseButtonVisible"] != null)
        {
            // The value must be a string reading "true" or "false" in any case; anything else
            // throws.
            bool visible = bool.Parse((string)(pDef.AttributeMap["CloseButtonVisible"]));
            closeButton.target.enabled = visible;
            closeButton.gameObject.SetActive(visible);
        }
        isReady = true;
    }

    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;

        if (pDef.AttributeMap["Title"] != null)
        {
            title.text = pDef.GetAttributeValue("Title");
        }

        if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
        {
            okButtonLabel.text = pDef.GetAttributeValue(KEY_OK_BTN_LABEL);
            // A lone OK button is centred at y = -168.
            okButton.transform.localPosition = new Vector3(0, -168, 0);
            closeButton.target.enabled = true;
            closeButton.gameObject.SetActive(true);
            cancelButton.target.enabled = false;
            cancelButton.gameObject.SetActive(true);
            cancelButtonLabel.text = " ";
        }

        // Runs after the OK block, so with both keys present the buttons end side by side: Cancel
        // at x = -75, OK at x = 75, Close hidden.
        if (pDef.AttributeMap["CancelButtonLabel"] != null)
        {
            cancelButton.transform.localPosition = new Vector3(-75, -168, 0);
            okButton.transform.localPosition = new Vector3(75, -168, 0);
            closeButton.target.enabled = false;
            closeButton.gameObject.SetActive(false);
            cancelButton.target.enabled = true;
            cancelButton.gameObject.SetActive(true);
            cancelButtonLabel.text = pDef.GetAttributeValue("CancelButtonLabel");
        }

        isReady = true;
    }

    public override void Show()
    {
        GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = true;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        // Not ready while the show animation plays.
        isReady = false;

        // With no tween object, the end handler runs at once, inside this call.
        if (animationObject)
        {
            animationObject.eventReceiver = gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            animationObject.reverseTween = false;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            this.OnShowAnimationEnd();
        }
    }

    public override void Hide()
    {
        // The plane vanishes at once while the panel plays its reverse tween.
        screenPlane.enabled = false;
        isReady = false;

        if (animationObject)
        {
            animationObject.eventReceiver = gameObject;
            animationObject.callWhenFinished = "OnHideAnimationEnd";
            animationObject.reverseTween = true;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else
        {
            this.OnHideAnimationEnd();
        }
    }

    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();
    }

    public override void FinishHide()
    {
        // The popup is not reused: after base cleanup its GameObject is destroyed, so each showing
        // needs a new instance and setup.
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();

        // Destroy Instance
        Destroy(gameObject);
    }

    public override void ConfirmPressed()
    {
        // A null button does not block; an inactive one does. E.g. after CloseButtonVisible
        // "false", ClosePressed does nothing.
        if (okButton != null && !okButton.gameObject.activeInHierarchy)
        {
            return;
        }

        base.ConfirmPressed();
    }

    public override void CancelPressed()
    {
        if (cancelButton != null && !cancelButton.gameObject.activeInHierarchy)
        {
            return;
        }

        base.CancelPressed();
    }

    public override void ClosePressed()
    {
        if (closeButton != null && !closeButton.gameObject.activeInHierarchy)
        {
            return;
        }

        base.ClosePressed();
    }

    private IEnumerator LoadTexture(string bannerUrl)
    {
        WWW www = new WWW(bannerUrl);
        // The coroutine resumes only when the request has finished.
        yield return www;
        mTex = www.texture;

        // Only a non-null texture is applied.
        if (mTex != null)
        {
            if (bannerImg.material == null)
            {
                // With no material on bannerImg, one is made from the unlit transparent colored
                // shader. Otherwise the existing material is copied, so the new texture does not
                // change the original material.
                mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            }
            else
            {
                mMat = new Material(bannerImg.material);
            }
            bannerImg.material = mMat;
            mMat.mainTexture = mTex;
            // Resizes the widget to the texture's pixel size.
            bannerImg.MakePixelPerfect();
        }
        www.Dispose();
    }


}
