/*
 * Revive offer showing a title, a message, coin and revive-potion counts and a row of item icons,
 * all taken from a Definition's attribute map. Show and Hide play a scale tween forward or
 * backward and report its end to the manager, and FinishHide destroys the popup. Button presses go
 * through PopupController's handlers.
 */
using UnityEngine;
using AlvaVo.LocalizationWorkaround;

public class RevivePopup : PopupController
{
	[SerializeField]
	private UISprite screenPlane;
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel message;
	// Gems related
	[SerializeField]
	private UILabel coinNum;
	[SerializeField]
	private UILabel gemNum;
	[SerializeField]
	private UILabel okButtonLabel;
	[SerializeField]
	private UILabel cancelButtonLabel;
	[SerializeField]
	private UIImageButton okButton;
	[SerializeField]
	private UIImageButton cancelButton;
	[SerializeField]
	private Transform itemPanel;
	[SerializeField]
	private UISprite iconPrefab;
	[SerializeField]
	private TweenScaleWithBounce animationObject;

	private Definition def;
	private Configuration config;

	/// <summary>
	/// Target width, in local units, for each item icon.
	/// </summary>
	private int iconScale = 56;

	public override PopupType GetPopupType()
	{
		return PopupType.Revive;
	}

	public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
	{
		this.responseHandler = pHandler;

		Localization localization = Localization.instance;	

		if (pDef.AttributeMap["Title"] != null)
		{
			this.title.text = pDef.GetAttributeValue("Title");
			this.title.font = LocalizationUtil.GetFontTextrure(localization, this.title.font);
		}

		if (pDef.AttributeMap["Message"] != null)
		{
			this.message.text = pDef.GetAttributeValue("Message");
			this.message.font = LocalizationUtil.GetFontTextrure(localization, this.message.font);
		}
		
		// An OK label makes the cancel button visible with its target widget disabled and a blank
		// label. A CancelButtonLabel, checked afterwards, enables the target again and sets the
		// text.
		if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
		{
			this.okButtonLabel.text = pDef.GetAttributeValue(KEY_OK_BTN_LABEL);
			this.cancelButton.target.enabled = false;
			this.cancelButton.gameObject.SetActive(true);
			cancelButtonLabel.text = " ";
		}
		
		if (pDef.AttributeMap["CancelButtonLabel"] != null)
		{
			this.cancelButton.target.enabled = true;
			this.cancelButton.gameObject.SetActive(true);
			this.cancelButtonLabel.text = pDef.GetAttributeValue("CancelButtonLabel");
		}
		
		if (pDef.AttributeMap["PickedCoinNum"] != null)
		{
			// Counts are shown with a " x " prefix, so "3" appears as " x 3".
			coinNum.text = " x " + pDef.GetAttributeValue("PickedCoinNum");
		}

		if (pDef.AttributeMap["revivePotionQty"] != null)
		{

			gemNum.text = " x " + pDef.GetAttributeValue("revivePotionQty");
		}

		if (pDef.AttributeMap["PickedItemIcons"] != null)
		{
			string[] itemIconList = pDef.GetAttributeValue("PickedItemIcons").Split(',');
			// Icons are spaced 64 units apart and centred on zero: three icons sit at x = -64, 0
			// and 64.
			int xPos = -32 * (itemIconList.Length-1);
			for (int i = 0; i < itemIconList.Length; ++i)
			{
				UISprite sprite = Instantiate(this.iconPrefab);
				sprite.spriteName = itemIconList[i];
				sprite.MakePixelPerfect();
				Transform spriteTransform = sprite.transform;
				spriteTransform.parent = this.itemPanel;
				// After MakePixelPerfect the icon is rescaled to 56 wide, keeping its proportions,
				// so a 28 by 14 sprite becomes 56 by 28.
				spriteTransform.localScale = new Vector3(this.iconScale, spriteTransform.localScale.y*(this.iconScale/spriteTransform.localScale.x), 1.0f);
				spriteTransform.localPosition = new Vector3(xPos, 0, 1.0f);
				xPos = xPos+64;
			}
		}
		// Show clears this again until the show animation has finished.
		this.isReady = true;
	}

	public override void Show()
	{
		base.GetComponent<UIPanel>().enabled = true;

		this.screenPlane.enabled = true;
		this.screenPlane.gameObject.SetActive(true);
		
		this.isShowing = true;
		// From here until FinishShow the popup counts as showing but ignores button presses.
		this.isReady = false;

		if (this.animationObject)
		{
			this.animationObject.eventReceiver = base.gameObject;
			this.animationObject.callWhenFinished = "OnShowAnimationEnd";
			this.animationObject.reverseTween = false;
			this.animationObject.Reset();
			this.animationObject.enabled = true;
		}
		else
		{
			OnShowAnimationEnd();
		}
	}

	public override void Hide()
	{
		this.screenPlane.enabled = false;
		this.isReady = false;

		// Mirrors Show with the tween reversed; without a tween, the end of the hide is reported
		// immediately.
		if (this.animationObject)
		{
			this.animationObject.eventReceiver = base.gameObject;
			this.animationObject.callWhenFinished = "OnHideAnimationEnd";
			this.animationObject.reverseTween = true;
			this.animationObject.Reset();
			this.animationObject.enabled = true;
		}
		else
		{
			this.OnHideAnimationEnd();
		}
	}

	public override void FinishShow()
	{
		this.screenPlane.enabled = true;
		base.FinishShow();
	}

	public override void FinishHide()
	{
		base.GetComponent<UIPanel>().enabled = false;
		this.screenPlane.gameObject.SetActive(false);
		base.FinishHide();
		// Each revive popup is destroyed after hiding, so a new one is created for every offer.
		Destroy(base.gameObject);
	}
}
