/*
 * Shows a shop of purchase packages laid out evenly on a circle, with a free-coins offer button
 * whose presence depends on the offerwall. Setup builds one ShopPackage instance per package ID,
 * where the ID list depends on the current store. While the popup is fully open it swaps the
 * background music to its own clip and restores the previous track after it hides. Show and Hide
 * drive the shared bounce tween the same way as the other popups, and the Android back key closes
 * it.
 */
using UnityEngine;

/// <summary>
/// Shop Popup.
/// </summary>
public class ShopPopup : PopupController {

    #region public variable

    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private Transform coinInfo;
    [SerializeField]
    private UISprite freeCoinsBtn;
    [SerializeField]
    private UILabel freeCoinsLable;

    [SerializeField]
    private TweenScaleWithBounce animationObject;

    ///  package object
    [SerializeField]
    private Transform package;
    [SerializeField]
    private ShopPackage shopPackage;

    [SerializeField]
    private AudioClip audioClip;

    #endregion

    #region private variable
    private AudioSource playingClip;
    #endregion

    #region public function

    /// <summary>
    /// Gets the type of the popup.
    /// </summary>
    /// <returns>The popup type.</returns>
    public override PopupType GetPopupType()
    {
        return PopupType.Shop;
    }

    /// <summary>
    /// On update event
    /// </summary>
    private void Update()
    {
        // On Android the hardware back button arrives as Escape, so releasing it closes the shop
        // like the close button.
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            ClosePressed();
        }
    }

    /// <summary>
    /// Closes the pressed.
    /// </summary>
    public override void ClosePressed()
    {
        Debug.Log("close popup");
        base.ClosePressed();
    }

    /// <summary>
    /// Setup the popups.
    /// </summary>
    /// <param name="pHandler">popup handler</param>
    /// <param name="pDef">definition data</param>
    public override void SetupPopUp (PopupHandler pHandler, Definition pDef)
	{
        // The definition is not used. Setup always goes through the three-argument overload with
        // null config and definition.
        SetupPopUp(pHandler, null, null);
	}

    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;
        ShopPackage tmpPk;

        System.Collections.Generic.List<string> iterationList = new System.Collections.Generic.List<string>();

        // The Forgame store gets five package IDs and every other store gets six. The list is
        // never empty, so the angle step below never divides by zero.
        if(Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Forgame))
        {
            iterationList.Add("package1");
            iterationList.Add("package2");
            iterationList.Add("package3");
            iterationList.Add("package4");
            iterationList.Add("package5");
        }else
        {
            iterationList.Add("package1");
            iterationList.Add("package2");
            iterationList.Add("package3");
            iterationList.Add("package4");
            iterationList.Add("package5");
            iterationList.Add("package6");
        }

        float DIM_CONTENT_R = 200f;

        // The angle step is computed with integer division in degrees: 360/5 gives 72° and 360/6
        // gives 60°, both of which are exact.
        float dA = Mathf.Deg2Rad * (360 / iterationList.Count);
        Vector2 center = Vector2.zero;

        int index = 0;
        foreach (string packageID in iterationList)
        {
            tmpPk = Instantiate(shopPackage);
            Transform tmpTransform = tmpPk.gameObject.transform;
            tmpTransform.parent = package;
            tmpTransform.localScale = Vector3.one;
            Vector3 packagePos = Vector3.one;
            // Sine on x and cosine on y put index 0 straight above the centre at (0,200), with
            // later indices going clockwise. With six packages, index 1 lands near (173,100). z
            // stays at 1 from Vector3.one.
            packagePos.x = center.x + DIM_CONTENT_R * Mathf.Sin(dA*index);
            packagePos.y = center.y + DIM_CONTENT_R * Mathf.Cos(dA*index);
            tmpTransform.localPosition = packagePos;
            tmpPk.SetupPackage(packageID);

            index++;
        }

        Debug.Log("Muneris5>> MunerisController.HasOfferwall = " + Manager.MunerisController.HasOfferwall());

        // Without an offerwall the free-coins sprite, label and the collider on its parent are all
        // disabled, so the button can be neither seen nor tapped. When an offerwall exists, the
        // coin display is shifted to x=30 instead.
        if (!(Manager.MunerisController.HasOfferwall()))
        {
            if (freeCoinsBtn != null && freeCoinsLable != null)
            {
                freeCoinsBtn.enabled = false;
                freeCoinsLable.enabled = false;
                freeCoinsBtn.transform.parent.GetComponent<Collider>().enabled = false;
            }
        }
        else
        {
            if (coinInfo != null)
            {
                coinInfo.localPosition = new Vector3(30, coinInfo.localPosition.y, coinInfo.localPosition.z);
            }
        }

        isReady = true;
    }

    /// <summary>
    /// Show this popup.
    /// </summary>
    public override void Show()
    {
        screenPlane.enabled = true;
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

    /// <summary>
    /// Hide this popup.
    /// </summary>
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

    /// <summary>
    /// Finish the popup's show procees.
    /// </summary>
    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();

        // Saves the current background track, plays this popup's clip, then keeps the saved track
        // in audioClip so FinishHide can restore it. If no track was playing, audioClip becomes
        // null and FinishHide leaves the music alone.
        if (audioClip)
        {
            AudioClip bgSource = Manager.Audio.SoundControl.BgmSound;            
            Manager.Audio.PlayBackgroundMusic(audioClip);
            audioClip = bgSource;
        }

    }

    /// <summary>
    /// Finish the popup's hide procedd.
    /// </summary>
    public override void FinishHide()
    {
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();
        Destroy(this.gameObject);

        // Destroy is deferred to the end of the frame, so the music restore below still runs after
        // the call above.
        if (audioClip)
        {
            Manager.Audio.PlayBackgroundMusic(audioClip);
        }
    }

    /// <summary>
    /// On free gem btn pressed.
    /// </summary>
    public void FreeGemPressed()
    {
        Debug.Log("on FreeGemPressed!!!");
        // Opens the offerwall. When none exists, setup has already disabled the button that leads
        // here.
        Manager.MunerisController.ShowOfferwall();
    }
    #endregion
}
