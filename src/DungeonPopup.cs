/*
 * Shows a dungeon's details with an offer to unlock it for coins or gems, and performs the
 * purchase on confirm. SetupPopUp reads the definition, compares the unlock price with the
 * selected profile's balance and sets isLocked. That flag decides the message, whether the buy
 * button works, and whether UnlockDungeon spends anything. Show and Hide play a bounce tween
 * forward or reversed, which calls the matching end method by name, or they call it directly when
 * no tween is assigned. ConfirmPressed unlocks, answers Confirm and hides, and FinishHide destroys
 * the object.
 */
using System;
using UnityEngine;

public class DungeonPopup : PopupController
{
    private const string KEY_BUY_UNIT = "buyUnit";
    private const string KEY_UPGRADE_PRICE = "unlockPrice";

    [SerializeField]
    private TweenScaleWithBounce animationObject;

    [SerializeField]
    private UISprite screenPlane;
    
    [SerializeField]
    private UISprite dungeonIcon;

    [SerializeField]
    private UISprite unitIcon;
    
    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UILabel priceLabel;
    [SerializeField]
    private UILabel messageLabel;

    [SerializeField]
    private UIEnhancedImageButton buyButton;
    [SerializeField]
    private UILabel buyButtonLabel;

    private Definition def;
    private Configuration config;

    /// <summary>
    /// Stays 0 for dungeons the profile already owns, which routes them to the plain OK layout.
    /// </summary>
    private int unlockPrice;
    /// <summary>
    /// True only when the dungeon is still locked and its price exceeds the balance in the chosen
    /// currency.
    /// </summary>
    private bool isLocked;

    /// <summary>
    /// Set from "ComingSoon" by bool.Parse; it only affects the message shown for a zero price.
    /// </summary>
    private bool comingSoon;

    private BuyUnit buyUnit = BuyUnit.Gems;

    public override PopupType GetPopupType()
    {
        return PopupType.Dungeon;
    }

    public override void SetupPopUp(PopupController.PopupHandler pHandler, Definition pDef)
    {
        def = pDef;
        responseHandler = pHandler;

        Localization l = Localization.instance;

        if (def.AttributeMap["ComingSoon"] != null)
        {
            comingSoon = bool.Parse(def.GetAttributeValue("ComingSoon"));
        }

        // Enum.Parse throws unless "buyUnit" names a BuyUnit member. The unit also picks the gold
        // or gem icon.
        buyUnit = (BuyUnit)Enum.Parse(typeof(BuyUnit), def.GetAttributeValue(KEY_BUY_UNIT));
        unitIcon.spriteName = buyUnit == BuyUnit.Coins ? "icon_gold" : "icon_gem";

        //Set dungeon name.
        nameLabel.text = Localization.instance.Get(def.GetAttributeValue("DisplayName"));
        
        //Set upgrade message and button message.
        if(!Manager.UserProfileManager.GetSelectedProfile().IsDungeonUnlocked(pDef.Id))
        {
            // Example: a price of 500 with 300 coins gives isLocked true, and with 800 coins it
            // gives false.
            unlockPrice = int.Parse(def.GetAttributeValue(KEY_UPGRADE_PRICE));
                    
            if(buyUnit == BuyUnit.Coins)
            {
                isLocked = unlockPrice > Manager.UserProfileManager.GetSelectedProfile().Coins ? true : false;
            }
            else if(buyUnit == BuyUnit.Gems)
            {
                isLocked = unlockPrice > Manager.UserProfileManager.GetSelectedProfile().Gems ? true : false;
            }
        }
        else
        {
            isLocked = false;
        }
        
        //Set description text and description icon.
        dungeonIcon.spriteName = def.GetAttributeValue("icon_on");
        descriptionLabel.text = def.GetAttributeValue("Description");
        
        // The buy button is disabled, and the message names the missing currency through the
        // "txt_" + unit key, for example "txt_Coins".
        if(isLocked)
        {
            buyButton.enabled = false;
            messageLabel.text = string.Format(l.Get("txt_DungeonNotEnoughCoins"), l.Get("txt_"+Enum.GetName(typeof(BuyUnit), buyUnit)));
        }

        else
        {
            buyButton.enabled = true;
            
            // A price of 0 covers both owned dungeons and free ones. The button reads OK, and the
            // price and currency icon are hidden.
            if (unlockPrice == 0)
            {
                if (comingSoon)
                {
                    //hide
                    messageLabel.text = " ";
                }
                else
                {
                    messageLabel.text = l.Get("txt_DungeonUnlocked1");
                }
                
                buyButtonLabel.text = l.Get("txt_OK"); 
                priceLabel.enabled = false;
                unitIcon.enabled = false;
            }
            
            else
            {
                priceLabel.text = unlockPrice.ToString();
                messageLabel.text = l.Get("txt_DungeonUnlocked2");
            }
        }

        isReady = true;
    }
    
    public override void Show()
    {
        this.GetComponent<UIPanel>().enabled = true;
        // The dimming plane is activated but kept disabled until FinishShow.
        screenPlane.enabled = false;
        screenPlane.gameObject.SetActive(true);
        isShowing = true;
        isReady = false;

        // The tween calls OnShowAnimationEnd on this object by name when it finishes; reverseTween
        // is set explicitly so it plays forward.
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
    }

    public override void FinishHide()
    {
        this.GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();

        Destroy(this.gameObject);
    }

    public override void ConfirmPressed()
    {
        // Presses are ignored unless both flags are set, because Show and Hide clear isReady while
        // the popup opens or closes.
        if (isReady && isShowing)
        {
            UnlockDungeon();
            
            if (responseHandler != null)
            {
                responseHandler.Invoke(PopupResponse.Confirm);
            }
            
            Manager.PopupManager.HidePopup(showTicket);
        }
    }

    public void UnlockDungeon()
    {
        // A locked dungeon buys nothing, but ConfirmPressed still sends Confirm afterwards.
        if (isLocked)
        {
            return;
        }
        
        // Purchase returns an int. A negative result counts as a failed unlock, and the same
        // amount is passed back negated, for example Purchase(Gems, -500) after Purchase(Gems,
        // 500).
        int currency = Manager.UpgradeManager.Purchase(buyUnit, unlockPrice);
        
        if (currency < 0) //Fail to unlock.
        {
            Manager.UpgradeManager.Purchase(buyUnit, -unlockPrice);
        }
    }
}
