/*
 * Builds a seven-day reward strip. DailyRewardPopup's two-argument setup clones the
 * DailyRewardContent template seven times under dayContent, 110 units apart and centred on day 4.
 * Each clone fills itself from the gift definition keyed by its day number, and only the day equal
 * to Manager.DailyRewardManager.AwardGift is lit. DailyRewardContent shows a cookie count and/or a
 * gem count with the definition's Icon sprite and dims the images of unlit days. The popup shows
 * and hides with a bounce tween, destroys itself once hidden, and ignores close presses while the
 * close button is inactive.
 */
using UnityEngine;
using AlvaVo.LocalizationWorkaround;

/*
 * Fairly generic 
 */

public class DailyRewardContent : MonoBehaviour
{
    public const string KEY_IMAGE_AWARD = "daily_bar_5";
    public const string KEY_IMAGE_AWARD_HIGHLIGHT = "daily_bar_5_glow";
    private const float DRAW_REWARD_Y = -60f;
    private const float DRAW_REWARD_COOKIE = -10f;
    private const float DRAW_REWARD_GEMS = -120f;
    [SerializeField]private UISprite awardImage;
    [SerializeField]private UISprite awardGlowImage;
    [SerializeField]private UISprite cookiesImage;
    [SerializeField]private UISprite gemsImage;
    [SerializeField]private UILabel awardGems;
    [SerializeField]private UILabel awardCookies;
    [SerializeField]private UILabel awardDay;

    public void SetupContent(Definition giftDef, bool highLight)
    {
        // aWARD DAY
        Localization local = Localization.instance;
        // The label formats txt_Day with the definition key, so gift "3" shows day 3.
        awardDay.text = string.Format (local.Get ("txt_Day"), giftDef.Key);
        // Swaps in the font that the current localization needs.
        awardDay.font = LocalizationUtil.GetFontTextrure (local, awardDay.font);

        // The cookie slot shows only if the key exists and parses to non-zero; a value that is not
        // an integer throws. Both slots use the same Icon sprite.
        if (giftDef.AttributeMap.ContainsKey("Cookies") && int.Parse (giftDef.GetAttributeValue ("Cookies")) != 0) {
            cookiesImage.spriteName = (string)giftDef.AttributeMap ["Icon"];
            cookiesImage.MakePixelPerfect ();
            cookiesImage.enabled = true;
            awardCookies.enabled = true;
            // The label is the count, a line break, then X, e.g. "50\nX".
            awardCookies.text = (string)giftDef.AttributeMap ["Cookies"] + "\nX";
        } else {
            cookiesImage.enabled = false;
            awardCookies.enabled = false;
        }
        if (giftDef.AttributeMap.ContainsKey("Gems") && int.Parse (giftDef.GetAttributeValue ("Gems")) != 0) {
            gemsImage.spriteName = (string)giftDef.AttributeMap ["Icon"];
            gemsImage.MakePixelPerfect ();
            gemsImage.enabled = true;
            awardGems.enabled = true;
            awardGems.text = (string)giftDef.AttributeMap ["Gems"] + "\nX";
        } else {
            gemsImage.enabled = false;
            awardGems.enabled = false;
        }

        // Unlit days show the three images at half brightness with full alpha; the labels and glow
        // image are left as they are.
        if (!highLight)
        {
            awardImage.color = new Color (0.5f, 0.5f, 0.5f, 1f);
            gemsImage.color = new Color (0.5f, 0.5f, 0.5f, 1f);
            cookiesImage.color = new Color (0.5f, 0.5f, 0.5f, 1f);
        } 
        else 
        { 
            // The lit day is set to full white.
            awardImage.color = new Color (1f, 1f, 1f, 1f);
            gemsImage.color = new Color (1f, 1f, 1f, 1f);
            cookiesImage.color = new Color (1f, 1f, 1f, 1f);
        }
    }

}

public class DailyRewardPopup : PopupController
{
    [SerializeField] private UISprite screenPlane;
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel message;
    [SerializeField] private UIImageButton closeButton;
    [SerializeField] private TweenScaleWithBounce animationObject;
    [SerializeField]private Transform dayContent;
    [SerializeField]private DailyRewardContent dailyRewardContent;
	
    [SerializeField] private PopupType popupType = PopupType.DailyReward;
	
    private Configuration config;

    public override PopupType GetPopupType()
    {
        return popupType;
    }

    public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
    {
        responseHandler = pHandler;
        // The title and message change only when their keys are present; otherwise they keep the
        // prefab's text.
        if (pDef.AttributeMap["Title"] != null)
        {
            title.text = pDef.GetAttributeValue("Title");
        }
        if (pDef.AttributeMap["Message"] != null)
        {
            message.text = pDef.GetAttributeValue("Message");
        }
        if (closeButton != null && pDef.AttributeMap["CloseButtonVisible"] != null)
        {
            bool visible = bool.Parse((string)(pDef.AttributeMap["CloseButtonVisible"]));
            closeButton.target.enabled = visible;
            closeButton.gameObject.SetActive(visible);
        }
		// Days run 1 to 7, matching gift keys "1" to "7".
		for (int i = 1; i <= 7; i++) {
			
			// Instantiate on a component clones its whole GameObject and returns the copy's
			// component.
			DailyRewardContent tempReward = Instantiate(dailyRewardContent);
			
			Transform dayTransform = tempReward.gameObject.transform;
			// The parent is set first, so the scale and position below are relative to dayContent.
			dayTransform.parent = dayContent.transform;
			dayTransform.localScale = Vector3.one;
			Vector3 newPosition  = Vector3.zero;
            // Ceil(3.5) = 4, so x = (i - 4) × 110: day 1 at -330, day 4 at 0, day 7 at 330.
            newPosition.x = (i - Mathf.Ceil (7f / 2f)) * 110f;
            newPosition.y = -2f;
			dayTransform.localPosition = newPosition;
            // If AwardGift is outside 1..7, all seven days are dimmed.
            bool highlight = Manager.DailyRewardManager.AwardGift == i;
            Definition giftDef = Manager.GiftConfig.GetDefinitionByInternalKey(i.ToString());
            tempReward.SetupContent(giftDef, highlight);
        }
        isReady = true;
    }

    /// <summary>
    /// This overload sets only the title and message; it builds no day strip.
    /// </summary>
    public override void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
    {
        responseHandler = pHandler;

        if (pDef.AttributeMap["Title"] != null)
        {
            title.text = pDef.GetAttributeValue("Title");
        }

        if (pDef.AttributeMap["Message"] != null)
        {
            message.text = pDef.GetAttributeValue("Message");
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
        // The plane vanishes at once while the reverse tween shrinks the panel.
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
        // After base cleanup the GameObject is destroyed, so the clones under dayContent go with
        // it.
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.SetActive(false);
        base.FinishHide();

        // Destroy Instance
        Destroy(gameObject);
    }

    public override void ClosePressed()
    {
        // When CloseButtonVisible "false" has deactivated the close button, close presses do
        // nothing.
        if (closeButton != null && !closeButton.gameObject.activeInHierarchy)
        {
            return;
        }

        base.ClosePressed();
    }
}
