/*
 * Base class for popups driven by the popup manager. SetupPopUp configures a popup, Show animates
 * it in, and OnShowAnimationEnd reports to the manager, after which FinishShow sets isReady.
 * Button handlers act only while both isReady and isShowing are true. Each one reports a
 * PopupResponse to responseHandler and asks the manager to hide the popup identified by
 * showTicket. FinishHide clears isShowing.
 */
using UnityEngine;

public class PopupController : MonoBehaviour
{
	public const string KEY_OK_BTN_LABEL = "OKButtonLabel";
	/// <summary>
	/// Identifier this popup passes to HidePopup to hide itself.
	/// </summary>
	public int showTicket;
	public PopupHandler responseHandler;

	protected bool skipAnimation;
	/// <summary>
	/// isReady blocks input during animations; isShowing stays true from a subclass's Show until
	/// FinishHide.
	/// </summary>
	protected bool isReady;
	protected bool isShowing;

	public bool SkipAnimation
	{
		get
		{
			return this.skipAnimation;
		}
		set
		{
			this.skipAnimation = value;
		}
	}

	public bool IsReady
	{
		get
		{
			return this.isReady;
		}
		set
		{
			this.isReady = value;
		}
	}

	public virtual PopupType GetPopupType()
	{
		return PopupType.None;
	}

	public virtual void Show()
	{
		Debug.Log("Show");
	}

	public virtual void Hide()
	{
		Debug.Log("Hide");
	}

	public virtual void OnShowAnimationEnd()
	{
		Manager.PopupManager.OnPopupShowFinished(this);
	}

	public virtual void OnHideAnimationEnd()
	{
		Manager.PopupManager.OnPopupHideFinished(this);
	}

	public virtual void FinishShow()
	{
		this.isReady = true;
		if (this.responseHandler != null)
		{
			this.responseHandler(PopupResponse.FinishShow);
		}
	}

	public virtual void FinishHide()
	{
		this.isShowing = false;
		if (this.responseHandler != null)
		{
			this.responseHandler(PopupResponse.FinishHide);
		}
	}

	public virtual void SetupPopUp(PopupHandler pHandler, Definition pDef)
	{
		Debug.Log("SetupPopUp");
	}

	public virtual void SetupPopUp(PopupHandler pHandler, Configuration pConfig, Definition pDef)
	{
		Debug.Log("SetupPopUp");
	}

	public virtual void ConfirmPressed()
	{
		if (this.isReady && this.isShowing)
		{
			if (this.responseHandler != null)
			{
				this.responseHandler(PopupResponse.Confirm);
			}
			Manager.PopupManager.HidePopup(this.showTicket);
		}
	}

	public virtual void CancelPressed()
	{
		if (this.isReady && this.isShowing)
		{
			if (this.responseHandler != null)
			{
				this.responseHandler(PopupResponse.Cancel);
			}
			Manager.PopupManager.HidePopup(this.showTicket);
		}
	}

	public virtual void ClosePressed()
	{
		if (this.isReady && this.isShowing)
		{
			if (this.responseHandler != null)
			{
				this.responseHandler(PopupResponse.Close);
			}

			// Only the close path plays the popup-close sound.
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.PopupClose);

			Manager.PopupManager.HidePopup(this.showTicket);
		}
	}

	/// <summary>
	/// Receives every response, including FinishShow and FinishHide, not only button outcomes.
	/// </summary>
	public delegate void PopupHandler(PopupResponse response);
}
