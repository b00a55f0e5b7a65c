/*
 * Shows the settings dialog. It loads volumes, auto-login and language from the user profile into
 * sliders and a language list, and keeps edits in private fields through change callbacks. Those
 * edits are written back to the profile only when the popup closes. Show, Hide and the tween
 * callbacks follow the same open and close sequence as MessagePopup, and FinishHide destroys the
 * object. The restore-data button opens a yes/no popup, and its Confirm answer restores saved
 * settings and game config and then reloads the UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlvaVo.LegacyMethods;

public class OptionPopup : PopupController
{
	[SerializeField]
	private UISprite screenPlane;

	[SerializeField]
	private TweenScaleWithBounce animationObject;

	[SerializeField]
	private UIPopupListAdv languagePopupList;

	[SerializeField]
	private UIEnhancedImageButton tutorialButton;

	[SerializeField]
	private UIImageButton autoLoginThumb;

	[SerializeField]
	private UISlider autoLoginSlider;

	[SerializeField]
	private UISlider sfxSlider;

	[SerializeField]
	private UISlider bgmSlider;

	[SerializeField]
	private UILabel versionLabel;

	/// <summary>
	/// Pending values. The profile stays unchanged until ApplySetting copies them over on close.
	/// </summary>
	private float sfxVolume;

	private float bgmVolume;

	private GameLanguage selectedLangguage;

	private bool autoLogin;

	private Definition def;

	private Configuration config;

	public override PopupType GetPopupType()
	{
		return PopupType.Option;
	}

	/// <summary>
	/// Fills the list with every GameLanguage name in enum order before ResetUI selects one, so the
	/// selection string always matches an item.
	/// </summary>
	public override void SetupPopUp(PopupController.PopupHandler pHandler, Definition pDef)
	{
		this.responseHandler = pHandler;
		List<string> languageNames = new List<string>();
		foreach (GameLanguage language in Enum.GetValues(typeof(GameLanguage)))
		{
			languageNames.Add(Enum.GetName(typeof(GameLanguage), language));
		}
		this.languagePopupList.items.AddRange(languageNames);
		this.ResetUI();
		this.isReady = true;
	}

	public override void Show()
	{
		base.GetComponent<UIPanel>().enabled = true;
		// Unlike MessagePopup, the screen plane's object is activated but its sprite stays
		// disabled until FinishShow.
		this.screenPlane.enabled = false;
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
		this.screenPlane.enabled = true;
		base.FinishShow();
	}

	public override void FinishHide()
	{
		base.GetComponent<UIPanel>().enabled = false;
		this.screenPlane.gameObject.SetActive(false);
		base.FinishHide();
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public override void ClosePressed()
	{
		// Acts only after the opening tween has finished and while the popup is showing.
		// ApplySetting must run before SaveOptionSetting so that the save holds the edits. The
		// auto-login change is pushed last, after the profile is saved.
		if (this.isReady && this.isShowing)
		{
			this.ApplySetting();
			if (this.responseHandler != null)
			{
				this.responseHandler(PopupResponse.Close);
			}
			Debug.Log(base.name + "- ClosePressed ");
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.PopupClose);
			Manager.PopupManager.HidePopup(this.showTicket);
			Manager.UserProfileManager.SaveOptionSetting();
			Manager.NetworkEventManager.AutoLoginChange();
		}
	}

	/// <summary>
	/// Copies profile values into the fields and widgets. The tutorial button is disabled until the
	/// tutorial has been passed, and TutorialPressed checks that flag. The auto-login slider is
	/// snapped to 1 or 0 with a thumb sprite to match. BGM is replayed at the stored volume.
	/// </summary>
	private void ResetUI()
	{
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		if (!userProfileManager.isPassedTutorial)
		{
			this.tutorialButton.enabled = false;
		}
		this.sfxVolume = userProfileManager.SoundEffectVolume;
		this.sfxSlider.sliderValue = this.sfxVolume;
		this.bgmVolume = userProfileManager.BackgroundMusicVolume;
		this.bgmSlider.sliderValue = this.bgmVolume;
		this.autoLogin = userProfileManager.PVPAutoLogin;
		if (userProfileManager.PVPAutoLogin)
		{
			this.autoLoginSlider.sliderValue = 1f;
			this.autoLoginThumb.target.spriteName = "bt_blue_frame";
			this.autoLoginThumb.normalSprite = "bt_blue_frame";
		}
		else
		{
			this.autoLoginSlider.sliderValue = 0f;
			this.autoLoginThumb.target.spriteName = "bt_blue_frame_disable";
			this.autoLoginThumb.normalSprite = "bt_blue_frame_disable";
		}
		this.selectedLangguage = userProfileManager.CurrentLanguage;
		this.languagePopupList.selection = Enum.GetName(typeof(GameLanguage), userProfileManager.CurrentLanguage);
		UIEventListener.Get(this.sfxSlider.thumb.gameObject).onPress -= new UIEventListener.BoolDelegate(this.OnPressSFXThumb);
		UIEventListener.Get(this.bgmSlider.thumb.gameObject).onPress -= new UIEventListener.BoolDelegate(this.OnPressBGMThumb);
		UIEventListener.Get(this.sfxSlider.thumb.gameObject).onPress += new UIEventListener.BoolDelegate(this.OnPressSFXThumb);
		UIEventListener.Get(this.bgmSlider.thumb.gameObject).onPress += new UIEventListener.BoolDelegate(this.OnPressBGMThumb);
		Manager.Audio.SoundControl.PlayBGMWithVolume(this.bgmVolume);
		this.versionLabel.text = Manager.Version;
	}

	private void ApplySetting()
	{
		// Writes only the values that differ from the profile. ReloadSoundVolume then runs in
		// every case so audio picks up the current volumes.
		UnityEngine.Debug.Log("ApplySetting");
		if (Manager.UserProfileManager.BackgroundMusicVolume != this.bgmVolume)
		{
			Manager.UserProfileManager.BackgroundMusicVolume = this.bgmVolume;
		}
		if (Manager.UserProfileManager.SoundEffectVolume != this.sfxVolume)
		{
			Manager.UserProfileManager.SoundEffectVolume = this.sfxVolume;
		}
		if (Manager.UserProfileManager.PVPAutoLogin != this.autoLogin)
		{
			Manager.UserProfileManager.PVPAutoLogin = this.autoLogin;
		}
		if (Manager.UserProfileManager.CurrentLanguage != this.selectedLangguage)
		{
			Manager.UserProfileManager.CurrentLanguage = this.selectedLangguage;
		}
		Manager.Audio.ReloadSoundVolume();
	}

	private void InfoPressed()
	{
		Manager.MunerisController.ShowCustomerSupport();
		UnityEngine.Debug.Log("InfoPressed");
	}

	private void ResetDatePressed()
	{
		// Keys match those read by MessagePopup.SetupPopUp. Both button labels are given, so yes
		// and no sit side by side, with a blank title and a caution icon. The answer goes to
		// ResetDateResponse.
		Hashtable popupParams = new Hashtable();
		popupParams.Add("Title", " ");
		popupParams.Add("Message", Localization.instance.Get("txt_RestoreDataMsg"));
		popupParams.Add(KEY_OK_BTN_LABEL, Localization.instance.Get("txt_Yes"));
		popupParams.Add("CancelButtonLabel", Localization.instance.Get("txt_No"));
		popupParams.Add("PopupIcon", "icon_caution");
		string pID = ((int)PopupType.Massage).ToString();
		Definition pDef = new Definition(pID)
		{
			AttributeMap = popupParams
		};
		Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(this.ResetDateResponse), pDef);
		UnityEngine.Debug.Log("ResetDatePressed");
	}

	private void TutorialPressed()
	{
		// Ignored when ResetUI has disabled the button because the tutorial is not yet passed.
		if (!this.tutorialButton.enabled)
		{
			return;
		}
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Tutorial);
	}

	private void AutoLoginChange(float stepValue)
	{
		// Only exactly 1 turns auto-login on. 0 or an in-between value such as 0.5 turns it off.
		// The thumb sprite swaps between the enabled and disabled frames.
		if (stepValue == 1f)
		{
			this.autoLogin = true;
			this.autoLoginThumb.target.spriteName = "bt_blue_frame";
			this.autoLoginThumb.normalSprite = "bt_blue_frame";
		}
		else
		{
			this.autoLogin = false;
			this.autoLoginThumb.target.spriteName = "bt_blue_frame_disable";
			this.autoLoginThumb.normalSprite = "bt_blue_frame_disable";
		}
	}

	private void OnPressBGMThumb(GameObject go, bool pressed)
	{
		if (!pressed)
		{
			// On release, BGM plays at the pending volume as a preview, without changing the
			// profile.
			Manager.Audio.SoundControl.PlayBGMWithVolume(this.bgmVolume);
		}
	}

	private void OnBGMChange(float stepValue)
	{
		// Stores the slider value, 0 to 1 for an NGUI UISlider. Only ApplySetting makes it
		// permanent.
		this.bgmVolume = stepValue;
	}

	private void OnPressSFXThumb(GameObject go, bool pressed)
	{
	}

	private void OnSFXChange(float stepValue)
	{
		this.sfxVolume = stepValue;
	}

	private void OnLanguageChange(string selectedItem)
	{
		// Matching is case-sensitive. The list items are enum names, so they parse, but any other
		// string throws.
		this.selectedLangguage = (GameLanguage)Enum.Parse(typeof(GameLanguage), selectedItem);
	}

	private void TutorialResponse(PopupResponse response)
	{
		// Only Confirm loads the tutorial scene. Cancel and Close do nothing.
		switch (response)
		{
		case PopupResponse.Confirm:
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Tutorial);
			break;
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			break;
		default:
			return;
		}
	}

	private void ResetDateResponse(PopupResponse response)
	{
		switch (response)
		{
		// ResetUI runs after both restores, so the widgets and pending fields show the restored
		// values.
		case PopupResponse.Confirm:
			Manager.UserProfileManager.RestoreSetting();
			Manager.UserProfileManager.RestoreGameConfig();
			this.ResetUI();
			break;
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			break;
		default:
			return;
		}
	}
}
