/*
 * Asks to confirm an upgrade: the entry's icon and name, the level it would reach and the price in
 * coins or gems, read from the selected profile's current level as UpgradeManager prices it.
 * Confirm, Cancel and Close go to the handler. Show and Hide play the bounce tween; with
 * SkipAnimation set the popup hides at once, so that a warning can take its place. Once hidden it
 * destroys itself.
 */
using System;
using UnityEngine;

public class UpgradePopup : PopupController
{
    [SerializeField]
    private UISprite screenPlane;
    [SerializeField]
    private TweenScaleWithBounce animationObject;
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UILabel title;
    [SerializeField]
    private UILabel levelLabel;
    [SerializeField]
    private UILabel priceLabel;
    [SerializeField]
    private UISprite unitIcon;

    public override PopupType GetPopupType()
    {
        return PopupType.Upgrade;
    }

    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;
        Localization l = Localization.instance;

        icon.spriteName = pDef.GetAttributeValue("icon");
        title.text = l.Get(pDef.GetAttributeValue("name"));

        // An entry not owned yet costs its unlock price; an owned one its level's upgrade price.
        ObjectLevelDefinition level = Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(pConfig, pDef.Key);
        int levelNum = int.Parse(level.LevelNum);
        string unit = pDef.GetAttributeValue("buyUnit");
        string price = pDef.GetAttributeValue("unlockPrice");
        if (levelNum > 0)
        {
            unit = level.GetAttributeValue("buyUnit");
            price = level.GetAttributeValue("upgradePrice");
        }
        levelLabel.text = l.Get("txt_Level") + " " + (levelNum > 0 ? levelNum + 1 : 1);
        priceLabel.text = price == null ? "0" : price;
        BuyUnit buyUnit = (BuyUnit)Enum.Parse(typeof(BuyUnit), unit == null ? "0" : unit);
        unitIcon.spriteName = buyUnit == BuyUnit.Coins ? "icon_gold" : "icon_gem";

        isReady = true;
    }

    public override void Show()
    {
        GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = false;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;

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
            OnShowAnimationEnd();
        }
    }

    public override void Hide()
    {
        screenPlane.enabled = false;
        isReady = false;

        if (animationObject && !skipAnimation)
        {
            animationObject.eventReceiver = gameObject;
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
    }

    public override void FinishHide()
    {
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();
        Destroy(gameObject);
    }
}
