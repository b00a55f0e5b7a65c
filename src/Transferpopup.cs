/*
 * Runs a popup that converts gems to coins through packages arranged on a circle, each reporting
 * its gem cost and coin amount back through TransferPressed. When the selected profile has enough
 * gems, the conversion is requested, the coin display is animated, and "- gems" and "+ coins"
 * labels first move and then fade. Otherwise a warning popup is raised whose confirm answer opens
 * the free-gems popup. A request for more gems closes this popup first and opens the free-gems
 * popup only once FinishHide has run.
 */
using UnityEngine;
using System.Collections;

public class TransferPopup : PopupController {

	#region public variables
    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UIImageButton closeButton;
    [SerializeField]
    private TweenScaleWithBounce animationObject;
    [SerializeField]
    private UILabel transferCoinEffect;
    [SerializeField]
    private UILabel transferGemEffect;
    [SerializeField]
    private CoinInfo coinInfo;
    [SerializeField]
    private TransferPackage transferPackage;
    ///  package object
    [SerializeField]
    private Transform package;
    #endregion

    #region SM variables
    private Vector3 initCoinPos, initGemPos;
    private TweenPosition tweenTransferCoinPos;
    private TweenPosition tweenTransferGemPos;
    private TweenColor tweenTransferCoinColor;
    private TweenColor tweenTransferGemColor;
    #endregion

    #region private varialbes
    private Configuration config;
    /// <summary>
    /// Set by GetGemsPressed and read only in FinishHide, so the free-gems popup opens after this
    /// one is gone.
    /// </summary>
    private bool moreGemsPressed;
    /// <summary>
    /// Both defaults are overwritten by each TransferPressed call before they are read.
    /// </summary>
    private int transferGemNum = 1;
    private int transferCoinsNum = 100;
    #endregion

    #region public functions
    /// <summary>
    /// Gets the type of the popup.
    /// </summary>
    /// <returns>The popup type.</returns>
    public override PopupType GetPopupType() {
        return PopupType.Transfer;
    }

    /// <summary>
    /// Setup the popups.
    /// </summary>
    /// <param name="pHandler">popup handler</param>
    /// <param name="pDef">definition data</param>
    public override void SetupPopUp(PopupHandler pHandler, Definition pDef) {
        //setup all slice's package

        responseHandler = pHandler;

        Localization localization = Localization.instance;

        TransferPackage tmpPk;

        // The circle is shared evenly among the packages. With four packages the step is 90°,
        // placing the packages at top, right, bottom and left.
        System.Collections.ArrayList iterationList = Manager.PackageConfig.GetCoinPackageList();

        float DIM_CONTENT_R = 200f;

        float dA = Mathf.Deg2Rad * (360f / iterationList.Count);
        Vector2 center = Vector2.zero;

        int index = 0;
        foreach (Definition packageDef in iterationList)
        {
            tmpPk = Instantiate(transferPackage);
            Transform tmpTransform = tmpPk.gameObject.transform; tmpTransform.parent = package; tmpTransform.localScale = Vector3.one;
            Vector3 packagePos = Vector3.one;
            packagePos.x = center.x + DIM_CONTENT_R * Mathf.Sin(dA * index);
            packagePos.y = center.y + DIM_CONTENT_R * Mathf.Cos(dA * index);
            tmpTransform.localPosition = packagePos;
            // Each package calls TransferPressed with its gem and coin numbers when chosen.
            tmpPk.SetupPackage(packageDef, new TransferPackage.TransferHandler(TransferPressed));
            index++;
        }

        title.text = localization.Get("txt_TransferTitle");

        // The tween components are cached here, and TransferPressed uses them without checks, so
        // this setup must run before any transfer. The effect labels start blank until the first
        // transfer writes them.
        tweenTransferCoinPos = transferCoinEffect.GetComponent<TweenPosition>();
        tweenTransferCoinColor = transferCoinEffect.GetComponent<TweenColor>();
        tweenTransferGemPos = transferGemEffect.GetComponent<TweenPosition>();
        tweenTransferGemColor = transferGemEffect.GetComponent<TweenColor>();
        transferCoinEffect.text = string.Empty;
        transferGemEffect.text = string.Empty;

        isReady = true;
    }

    /// <summary>
    /// Setup the popups.
    /// </summary>
    /// <param name="pHandler">popup handler</param>
    /// <param name="pConfig">config</param>
    /// <param name="pDef">definition data</param>
    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef) {
        responseHandler = pHandler;
        // The config is ignored, and the handler is assigned again by the two-argument overload.
        SetupPopUp(pHandler, pDef);
    }

    /// <summary>
    /// Show this popup.
    /// </summary>
    public override void Show() {
        GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = false;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;

        if (animationObject) {
            animationObject.eventReceiver = this.gameObject;
            animationObject.callWhenFinished = "OnShowAnimationEnd";
            animationObject.reverseTween = false;
            animationObject.Reset();
            animationObject.enabled = true;
        }
        else {
            OnShowAnimationEnd();
        }
    }

    /// <summary>
    /// Hide this popup.
    /// </summary>
    public override void Hide() {
        screenPlane.enabled = false;
        isReady = false;
        if (animationObject) {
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

    /// <summary>
    /// Finish the popup's show procees.
    /// </summary>
    public override void FinishShow() {
        screenPlane.enabled = true;
        base.FinishShow();
    }

    /// <summary>
    /// Finish the popup's hide procedd.
    /// </summary>
    public override void FinishHide() {
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();
        Destroy(this.gameObject);

        // The flag is cleared after use so that a later hide does not open the free-gems popup
        // again.
        if (moreGemsPressed)
        {
            Manager.PopupManager.ShowPopup(PopupType.FreeGems, null, null, null);
            moreGemsPressed = false;
        }
    }

    /// <summary>
    /// Close Request
    /// </summary>
    public override void ClosePressed()
    {
        // Closing is refused while the close button is inactive in the hierarchy.
        if (!closeButton.gameObject.activeInHierarchy)
        {
            return;
        }
        base.ClosePressed();
    }
    #endregion

    #region private functions

    /// <summary>
    /// More Gem btn Pressed
    /// </summary>
    void GetGemsPressed()
    {
        // If ClosePressed returns early because the close button is inactive, the flag is still
        // set and takes effect on whatever hide follows.
        ClosePressed();
        moreGemsPressed = true;
    }

    /// <summary>
    /// End the coin position's animation
    /// </summary>
    void EndCoinPosTransfer()
    {
        // Starts the colour fades that TransferPressed reset and left disabled, so the fade
        // follows the move only once this runs.
        tweenTransferCoinColor.Reset();
        tweenTransferCoinColor.enabled = true;
        tweenTransferGemColor.Reset();
        tweenTransferGemColor.enabled = true;
    }

    /// <summary>
    /// Transfer gems to coins
    /// </summary>
    void TransferPressed(int gemNum, int coinNmu)
    {
        transferCoinsNum = coinNmu;
        transferGemNum = gemNum;
        // A zero gem cost is treated like a shortfall and shows the warning. For example, a
        // profile with 5 gems can take a 3-gem package, while a 6-gem package leads to the
        // warning.
        if (Manager.UserProfileManager.GetSelectedProfile().Gems >= transferGemNum && transferGemNum != 0)
        {
            Manager.MunerisController.TransferGemToCoin(transferGemNum, transferCoinsNum);
            // The coin display is fed the profile's gem and coin values read right after the
            // conversion request.
            coinInfo.SetupCoinAnimation(Manager.UserProfileManager.GetSelectedProfile().Gems, Manager.UserProfileManager.GetSelectedProfile().Coins);
            transferGemEffect.text = "- " + transferGemNum.ToString();
            transferCoinEffect.text = "+ " + transferCoinsNum.ToString();
            
            tweenTransferCoinPos.Reset();
            tweenTransferCoinPos.enabled = true;
            tweenTransferGemPos.Reset();
            tweenTransferGemPos.enabled = true;
            // The colour tweens are reset to their start but left off, so the labels stay fully
            // coloured while they move.
            tweenTransferCoinColor.Reset();
            tweenTransferCoinColor.enabled = false;
            tweenTransferGemColor.Reset();
            tweenTransferGemColor.enabled = false;

            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
        }else
        {
            Localization localization = Localization.instance;

            // Uses the same attribute keys that RewardPopup.SetupPopUp reads. Both button labels
            // are single spaces and the close button is hidden, so the player answers through the
            // OK and cancel buttons.
            Hashtable attrMap = new Hashtable();
            attrMap.Add("Title", localization.Get("txt_NotEnoughGemsTitle"));
            attrMap.Add("Message", localization.Get("txt_NotEnoughGemsMsg"));
            attrMap.Add("PopupIcon", "icon_caution");
            attrMap.Add(KEY_OK_BTN_LABEL, " ");
            attrMap.Add("CancelButtonLabel", " ");
            attrMap.Add("CloseButtonVisible", "false");

            string msgName = ((int)PopupType.Massage).ToString();
            Definition def = new Definition(msgName);
            def.AttributeMap = attrMap;
            Manager.PopupManager.ShowPopup(ShopPopupResponse, def);

        }

    }

    void ShopPopupResponse(PopupResponse response)
    {
        switch (response)
        {
            // Only Confirm acts, by opening the free-gems popup. Cancel and Close simply dismiss
            // the warning.
            case PopupResponse.Confirm:
                Manager.PopupManager.ShowPopup(PopupType.FreeGems, null, null, null);
                break;
            case PopupResponse.Cancel:
                break;
            case PopupResponse.Close:
                break;
        }
    }
    #endregion
}
