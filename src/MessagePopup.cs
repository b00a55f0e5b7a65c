/*
 * Builds a generic message dialog from a Definition whose attribute map holds optional string keys
 * for text, sprites, positions, scales and button labels, then opens and closes it with a bounce
 * tween. The overload taking only a Definition reads every supported key and leaves a widget as
 * the prefab made it when its key is absent. The overload that also takes a Configuration handles
 * only title, message and button labels, with a fixed bottom-row layout. Show and Hide start the
 * tween, and its end callback leads to FinishShow or FinishHide. FinishHide destroys the object,
 * so each instance is set up and shown once. A button press reaches the base class only while that
 * button is active.
 */
using System;
using System.Globalization;
using UnityEngine;
using AlvaVo.LocalizationWorkaround;
using AlvaVo.LegacyMethods;

public class MessagePopup : PopupController
{
	[SerializeField]
	private UISprite screenPlane;

	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel message;

	[SerializeField]
	private UISprite image;

	[SerializeField]
	private UISprite imageBG;

	[SerializeField]
	private UILabel imageText;

	[SerializeField]
	private UISprite banner;

	[SerializeField]
	private UILabel bannerText;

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

	private Configuration config;

	/// <summary>
	/// Serialized, so each prefab can set it. GetPopupType reports it, and the Unlock value also
	/// changes the title's font sizes in SetupPopUp.
	/// </summary>
	[SerializeField]
	private PopupType popupType = PopupType.Massage;

	public override PopupType GetPopupType()
	{
		return this.popupType;
	}

	/// <summary>
	/// Each block checks that its widget is assigned and that its key is non-null in the Hashtable,
	/// so a missing key keeps the prefab's layout. Position and scale values are "x,y" strings:
	/// "12,-30" splits into two parts and becomes (12, -30, z). Any other part count is ignored,
	/// but a non-numeric part makes float.Parse throw. Boolean keys go through bool.Parse, so any
	/// value other than true or false throws. isReady becomes true only after every block has run.
	/// </summary>
	public override void SetupPopUp(PopupController.PopupHandler pHandler, Definition pDef)
	{
		this.responseHandler = pHandler;
		Localization localization = Localization.instance;
		// Moves the tweened object rather than this transform, at z -1.
		if (pDef.AttributeMap["PopupPosition"] != null)
		{
			string[] popupPosition = pDef.GetAttributeValue("PopupPosition").Split(new char[]
			{
				','
			});
			if (popupPosition.Length == 2 && this.animationObject)
			{
				this.animationObject.transform.localPosition = new Vector3(float.Parse(popupPosition[0], CultureInfo.InvariantCulture), float.Parse(popupPosition[1], CultureInfo.InvariantCulture), -1f);
			}
		}
		if (this.icon != null)
		{
			if (pDef.AttributeMap["PopupIcon"] != null)
			{
				this.icon.spriteName = pDef.GetAttributeValue("PopupIcon");
				this.icon.MakePixelPerfect();
			}
			else
			{
				// With no icon key the sprite is hidden, but a PopupIconPosition key below still
				// moves it.
				this.icon.enabled = false;
			}
			if (pDef.AttributeMap["PopupIconPosition"] != null)
			{
				string[] iconPosition = pDef.GetAttributeValue("PopupIconPosition").Split(new char[]
				{
					','
				});
				if (iconPosition.Length == 2)
				{
					this.icon.transform.localPosition = new Vector3(float.Parse(iconPosition[0], CultureInfo.InvariantCulture), float.Parse(iconPosition[1], CultureInfo.InvariantCulture), -1f);
				}
			}
		}
		if (this.title)
		{
			if (pDef.AttributeMap["Title"] != null)
			{
				this.title.text = pDef.GetAttributeValue("Title");
				// Every text assignment is followed by GetFontTextrure with the current
				// Localization instance, and the returned font replaces the label's font.
				this.title.font = LocalizationUtil.GetFontTextrure(localization, this.title.font);
			}
			if (pDef.AttributeMap["TitlePosition"] != null)
			{
				string[] titlePosition = pDef.GetAttributeValue("TitlePosition").Split(new char[]
				{
					','
				});
				if (titlePosition.Length == 2)
				{
					this.title.transform.localPosition = new Vector3(float.Parse(titlePosition[0], CultureInfo.InvariantCulture), float.Parse(titlePosition[1], CultureInfo.InvariantCulture), -3f);
				}
			}
			// A false value deactivates the title's parent and all its children, not just the
			// label. True or absent leaves it unchanged.
			if (pDef.AttributeMap["TitleVisible"] != null && !bool.Parse((string)pDef.AttributeMap["TitleVisible"]))
			{
				ActiveRecursion.SetActiveRecursivelyLegacy(this.title.transform.parent.gameObject, false);
			}
			// For Unlock popups, a table of seven sizes is passed to AdjustLangStyle after the
			// title text has been set.
			if (this.popupType == PopupType.Unlock)
			{
				int[] fontSizes = new int[]
				{
					60,
					40,
					60,
					60,
					60,
					40,
					40
				};
				LocalizationUtil.AdjustLangStyle(this.title, fontSizes);
			}
		}
		if (this.message)
		{
			if (pDef.AttributeMap["Message"] != null)
			{
				this.message.text = pDef.GetAttributeValue("Message");
				this.message.font = LocalizationUtil.GetFontTextrure(localization, this.message.font);
			}
			if (pDef.AttributeMap["MessagePosition"] != null)
			{
				string[] messagePosition = pDef.GetAttributeValue("MessagePosition").Split(new char[]
				{
					','
				});
				if (messagePosition.Length == 2)
				{
					this.message.transform.localPosition = new Vector3(float.Parse(messagePosition[0], CultureInfo.InvariantCulture), float.Parse(messagePosition[1], CultureInfo.InvariantCulture), -3f);
				}
			}
			if (pDef.AttributeMap["MessageScale"] != null)
			{
				string[] messageScale = pDef.GetAttributeValue("MessageScale").Split(new char[]
				{
					','
				});
				if (messageScale.Length == 2)
				{
					this.message.transform.localScale = new Vector3(float.Parse(messageScale[0], CultureInfo.InvariantCulture), float.Parse(messageScale[1], CultureInfo.InvariantCulture), 1f);
				}
			}
			if (pDef.AttributeMap["MessageLineWidth"] != null)
			{
				// int.Parse throws on a non-integer value, such as "300.5".
				int lineWidth = int.Parse(pDef.GetAttributeValue("MessageLineWidth"));
				this.message.lineWidth = lineWidth;
			}
			if (pDef.AttributeMap["MessagePivot"] != null)
			{
				// The pivot name is matched without regard to case, so "center" gives Center. An
				// unknown name throws.
				UIWidget.Pivot pivot = (UIWidget.Pivot)Enum.Parse(typeof(UIWidget.Pivot), pDef.GetAttributeValue("MessagePivot"), true);
				this.message.pivot = pivot;
			}
		}
		if (this.image != null)
		{
			if (pDef.AttributeMap["Image"] != null)
			{
				// The image and its background are enabled only when an Image key is given.
				// Otherwise they keep their prefab state.
				this.image.spriteName = pDef.GetAttributeValue("Image");
				this.image.MakePixelPerfect();
				this.image.enabled = true;
				if (this.imageBG)
				{
					this.imageBG.enabled = true;
				}
			}
			if (pDef.AttributeMap["ImageScale"] != null)
			{
				string[] imageScale = pDef.GetAttributeValue("ImageScale").Split(new char[]
				{
					','
				});
				if (imageScale.Length == 2)
				{
					this.image.transform.localScale = new Vector3(float.Parse(imageScale[0], CultureInfo.InvariantCulture), float.Parse(imageScale[1], CultureInfo.InvariantCulture), 1f);
				}
			}
			if (pDef.AttributeMap["ImagePosition"] != null)
			{
				string[] imagePosition = pDef.GetAttributeValue("ImagePosition").Split(new char[]
				{
					','
				});
				if (imagePosition.Length == 2)
				{
					// The same x,y places the image at z -3 and its background at z -2. A later
					// ImageBGPosition key then overrides the background's position alone.
					this.image.transform.localPosition = new Vector3(float.Parse(imagePosition[0], CultureInfo.InvariantCulture), float.Parse(imagePosition[1], CultureInfo.InvariantCulture), -3f);
					if (this.imageBG)
					{
						this.imageBG.transform.localPosition = new Vector3(float.Parse(imagePosition[0], CultureInfo.InvariantCulture), float.Parse(imagePosition[1], CultureInfo.InvariantCulture), -2f);
					}
				}
			}
			if (pDef.AttributeMap["ImageBGPosition"] != null)
			{
				string[] imageBGPosition = pDef.GetAttributeValue("ImageBGPosition").Split(new char[]
				{
					','
				});
				if (imageBGPosition.Length == 2)
				{
					this.imageBG.transform.localPosition = new Vector3(float.Parse(imageBGPosition[0], CultureInfo.InvariantCulture), float.Parse(imageBGPosition[1], CultureInfo.InvariantCulture), -2f);
				}
			}
			if (pDef.AttributeMap["ImageText"] != null)
			{
				this.imageText.text = pDef.GetAttributeValue("ImageText");
				this.imageText.font = LocalizationUtil.GetFontTextrure(localization, this.imageText.font);
				this.imageText.enabled = true;
			}
			if (pDef.AttributeMap["ImageTextPosition"] != null)
			{
				string[] imageTextPosition = pDef.GetAttributeValue("ImageTextPosition").Split(new char[]
				{
					','
				});
				if (imageTextPosition.Length == 2)
				{
					this.imageText.transform.localPosition = new Vector3(float.Parse(imageTextPosition[0], CultureInfo.InvariantCulture), float.Parse(imageTextPosition[1], CultureInfo.InvariantCulture), -3f);
				}
			}
		}
		if (this.banner != null)
		{
			// The banner is shown only when BannerVisible is present and parses true. If it is
			// absent or "false", both banner and text are disabled. In the visible case, the
			// sprite and the text are each enabled only by their own key.
			if (pDef.AttributeMap["BannerVisible"] != null && bool.Parse((string)pDef.AttributeMap["BannerVisible"]))
			{
				if (pDef.AttributeMap["Banner"] != null)
				{
					Debug.Log("Banner :" + pDef.GetAttributeValue("Banner"));
					this.banner.spriteName = pDef.GetAttributeValue("Banner");
					this.banner.MakePixelPerfect();
					this.banner.enabled = true;
				}
				if (pDef.AttributeMap["BannerText"] != null)
				{
					this.bannerText.text = pDef.GetAttributeValue("BannerText");
					this.bannerText.font = LocalizationUtil.GetFontTextrure(localization, this.bannerText.font);
					this.bannerText.enabled = true;
				}
			}
			else
			{
				this.banner.enabled = false;
				this.bannerText.enabled = false;
			}
		}
		if (this.okButton != null)
		{
			// Button keys are applied in order, and later ones override earlier ones. An OK label
			// centers OK at the origin and turns cancel into an active but blank button with its
			// target sprite disabled. A cancel label then re-enables cancel and places the pair at
			// (240,28) and (-242,28), overriding any OKButtonPosition. For example, with both
			// labels OK ends at (240,28,0) and cancel at (-242,28,0). With only an OK label, OK
			// stays at (0,0,0) unless OKButtonPosition is given.
			if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
			{
				this.okButtonLabel.text = pDef.GetAttributeValue(KEY_OK_BTN_LABEL);
				this.okButtonLabel.font = LocalizationUtil.GetFontTextrure(localization, this.okButtonLabel.font);
				this.okButton.transform.localPosition = Vector3.zero;
				if (this.cancelButton != null)
				{
					this.cancelButton.target.enabled = false;
					this.cancelButton.gameObject.SetActive(true);
					this.cancelButtonLabel.text = string.Empty;
				}
			}
			if (pDef.AttributeMap["OKButtonVisible"] != null)
			{
				// Activates or deactivates the whole OK button tree, and clears its label
				// whichever value is given.
				bool okButtonVisible = bool.Parse((string)pDef.AttributeMap["OKButtonVisible"]);
				ActiveRecursion.SetActiveRecursivelyLegacy(this.okButton.gameObject, okButtonVisible);
				this.okButtonLabel.text = string.Empty;
			}
			if (pDef.AttributeMap["OKButtonPosition"] != null)
			{
				string[] okButtonPosition = pDef.GetAttributeValue("OKButtonPosition").Split(new char[]
				{
					','
				});
				if (okButtonPosition.Length == 2)
				{
					this.okButton.transform.localPosition = new Vector3(float.Parse(okButtonPosition[0], CultureInfo.InvariantCulture), float.Parse(okButtonPosition[1], CultureInfo.InvariantCulture), 0f);
				}
			}
		}
		if (this.cancelButton != null)
		{
			if (pDef.AttributeMap["CancelButtonLabel"] != null)
			{
				this.cancelButton.target.enabled = true;
				this.cancelButton.gameObject.SetActive(true);
				this.cancelButtonLabel.text = pDef.GetAttributeValue("CancelButtonLabel");
				this.cancelButtonLabel.font = LocalizationUtil.GetFontTextrure(localization, this.cancelButtonLabel.font);
				this.okButton.transform.localPosition = new Vector3(240f, 28f, 0f);
				this.cancelButton.transform.localPosition = new Vector3(-242f, 28f, 0f);
			}
			if (pDef.AttributeMap["CancelButtonVisible"] != null)
			{
				// Same rule for cancel: the label is emptied whenever CancelButtonVisible is
				// present.
				bool cancelButtonVisible = bool.Parse((string)pDef.AttributeMap["CancelButtonVisible"]);
				ActiveRecursion.SetActiveRecursivelyLegacy(this.cancelButton.gameObject, cancelButtonVisible);
				this.cancelButtonLabel.text = string.Empty;
			}
		}
		if (this.closeButton != null && pDef.AttributeMap["CloseButtonVisible"] != null)
		{
			// Toggles the close button's sprite and its object together, so both always agree.
			bool enabled = bool.Parse((string)pDef.AttributeMap["CloseButtonVisible"]);
			this.closeButton.target.enabled = enabled;
			this.closeButton.gameObject.SetActive(enabled);
		}
		this.isReady = true;
	}

	/// <summary>
	/// Fixed layout on row y -168. An OK label alone centers OK at (0,-168), shows the close button
	/// and leaves cancel blank. A cancel label puts cancel at (-75,-168) and OK at (75,-168), and
	/// hides close. Requires the title, message, OK, cancel and close widgets to be assigned.
	/// </summary>
	public override void SetupPopUp(PopupController.PopupHandler pHandler, Configuration pConfig, Definition pDef)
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
		if (pDef.AttributeMap[KEY_OK_BTN_LABEL] != null)
		{
			this.okButtonLabel.text = pDef.GetAttributeValue(KEY_OK_BTN_LABEL);
			this.okButtonLabel.font = LocalizationUtil.GetFontTextrure(localization, this.okButtonLabel.font);
			this.okButton.transform.localPosition = new Vector3(0f, -168f, 0f);
			this.closeButton.target.enabled = true;
			this.closeButton.gameObject.SetActive(true);
			this.cancelButton.target.enabled = false;
			this.cancelButton.gameObject.SetActive(true);
			this.cancelButtonLabel.text = string.Empty;
		}
		if (pDef.AttributeMap["CancelButtonLabel"] != null)
		{
			this.cancelButton.transform.localPosition = new Vector3(-75f, -168f, 0f);
			this.okButton.transform.localPosition = new Vector3(75f, -168f, 0f);
			this.closeButton.target.enabled = false;
			this.closeButton.gameObject.SetActive(false);
			this.cancelButton.target.enabled = true;
			this.cancelButton.gameObject.SetActive(true);
			this.cancelButtonLabel.text = pDef.GetAttributeValue("CancelButtonLabel");
			this.cancelButtonLabel.font = LocalizationUtil.GetFontTextrure(localization, this.cancelButtonLabel.font);
		}
		this.isReady = true;
	}

	/// <summary>
	/// Enables the panel and screen plane and sets isShowing, and clears isReady until the tween
	/// ends. The tween is pointed back at this object with the callback "OnShowAnimationEnd" and
	/// set to play forward. It is Reset before it is enabled so it restarts from the beginning.
	/// Without a tween, the end handler runs at once.
	/// </summary>
	public override void Show()
	{
		base.GetComponent<UIPanel>().enabled = true;
		this.screenPlane.enabled = true;
		this.screenPlane.gameObject.SetActive(true);
		this.isShowing = true;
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
			this.OnShowAnimationEnd();
		}
	}

	public override void Hide()
	{
		// The screen plane goes away immediately, while the same tween plays in reverse and ends
		// in OnHideAnimationEnd.
		this.screenPlane.enabled = false;
		this.isReady = false;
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
		// The screen plane is enabled again before the base class completes the show.
		this.screenPlane.enabled = true;
		base.FinishShow();
	}

	public override void FinishHide()
	{
		// After the base class finishes, the game object is destroyed, so a hidden MessagePopup
		// cannot be shown again.
		base.GetComponent<UIPanel>().enabled = false;
		this.screenPlane.gameObject.SetActive(false);
		base.FinishHide();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void ConfirmPressed()
	{
		// The press is ignored while the OK button is inactive in the hierarchy, for example after
		// OKButtonVisible is false. With no OK button assigned, the press always passes through.
		if (this.okButton != null && !this.okButton.gameObject.activeInHierarchy)
		{
			return;
		}
		base.ConfirmPressed();
	}

	public override void CancelPressed()
	{
		// Checks activeSelf, the button's own okButtonVisible, rather than its active state in the hierarchy.
		if (this.cancelButton != null && !this.cancelButton.gameObject.activeSelf)
		{
			return;
		}
		base.CancelPressed();
	}

	public override void ClosePressed()
	{
		if (this.closeButton != null && !this.closeButton.gameObject.activeInHierarchy)
		{
			return;
		}
		base.ClosePressed();
	}
}
