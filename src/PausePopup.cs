/*
 * Pause menu for a running level, offering resume, restart and exit. SetupPopUp reads labels and
 * an optional position from a Definition's attribute map. In the tutorial scene it hides restart
 * and spreads out the other two buttons. Restart and exit each open a second AlertConfirmCancel
 * popup, whose answer comes back to ConfirmRestart or ConfirmExit. The caller's responseHandler
 * tells the outcomes apart by response: Cancel for resume, Confirm for restart and Close for exit.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using AlvaVo.LegacyMethods;

public class PausePopup : PopupController
{
	[SerializeField]
	private UISprite screenPlane;
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel continueButtonLabel;
	[SerializeField]
	private UILabel restartButtonLabel;
	[SerializeField]
	private UILabel exitButtonLabel;
	[SerializeField]
	private GameObject continueButton;
	[SerializeField]
	private GameObject restartButton;
	[SerializeField]
	private GameObject exitButton;
	[SerializeField]
	private TweenScaleWithBounce animationObject;

	/// <summary>
	/// True while a restart or exit confirmation opened here is on screen; cleared by a Cancel or
	/// Close answer or by Escape.
	/// </summary>
	bool isShowingAlert = false;
	bool pressWin = false;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored while the popup is hidden or still animating, since isReady is
			// false from Show until FinishShow.
			if (this.isShowing && this.isReady)
			{
				// With an alert on top, Escape only dismisses that alert through the manager, and
				// the pause menu stays open.
				if (isShowingAlert){
					isShowingAlert = false;
					Manager.PopupManager.HideLastPopup();
				}else{
					ResumeGame();
				}
			}
		}
	}

	public override PopupType GetPopupType()
	{
		return PopupType.Pause;
	}

	public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
	{
		this.responseHandler = pHandler;
		// Optional "x,y" offset for the animated body: "0,40" gives local position (0, 40, -1).
		// Any other number of parts is ignored.
		if (pDef.AttributeMap["PopupPosition"] != null)
		{
			string[] positionString = pDef.GetAttributeValue("PopupPosition").Split(',');
			if (positionString.Length == 2)
			{
				this.animationObject.transform.localPosition = new Vector3(float.Parse(positionString[0], CultureInfo.InvariantCulture), float.Parse(positionString[1], CultureInfo.InvariantCulture), -1.0f);
			}
		}
		if (pDef.AttributeMap["Title"] != null)
		{
			this.title.text = pDef.GetAttributeValue("Title");
		}
		if (pDef.AttributeMap["ContinueButtonLabel"] != null)
		{
			this.continueButtonLabel.text = pDef.GetAttributeValue("ContinueButtonLabel");
		}
		if (pDef.AttributeMap["ExitButtonLabel"] != null)
		{
			this.exitButtonLabel.text = pDef.GetAttributeValue("ExitButtonLabel");
		}


		// The scene is matched by enum name. The tutorial layout hides restart and moves continue
		// and exit to x = -120 and x = 120, and the restart label is read only outside the
		// tutorial.
		if (Manager.SceneManager.CurrentScene.ToString() == System.Enum.GetName(typeof(Scene), Scene.Tutorial))
		{
			this.restartButton.gameObject.SetActiveRecursivelyLegacy(false);
			this.continueButton.transform.localPosition = new Vector3(-120, 0, 0);
			this.exitButton.transform.localPosition = new Vector3(120, 0, 0);
		}
		else
		{
			if (pDef.AttributeMap["RestartButtonLabel"] != null)
			{
				this.restartButtonLabel.text = pDef.GetAttributeValue("RestartButtonLabel");
			}
		}
		// Show clears this again, and buttons respond only after FinishShow restores it when the
		// animation ends.
		this.isReady = true;
	}

	public override void Show()
	{
		base.GetComponent<UIPanel>().enabled = true;

		this.screenPlane.enabled = true;
		this.screenPlane.gameObject.SetActive(true);

		this.isShowing = true;
		this.isReady = false;
		
		// The tween calls OnShowAnimationEnd by name when done; with no tween that step runs at
		// once, so the manager is still notified.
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
			// Runs the same scale tween backwards and ends in OnHideAnimationEnd, which hands the
			// popup back to the manager.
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
		// The popup destroys itself after hiding, so each instance is shown only once.
		Destroy(base.gameObject);
	}

    public void RestartPressed()
    {
        Localization localization = Localization.instance;
        if (this.isReady && this.isShowing)
        {
            // Builds a Definition for a confirm/cancel alert, keyed by the numeric value of
            // PopupType.AlertConfirmCancel as a string; its answer goes to ConfirmRestart.
            Hashtable infoTable = new Hashtable();
            infoTable.Add("Title", localization.Get("txt_Warning"));
            infoTable.Add("Message", localization.Get("txt_RestartMsg"));
            infoTable.Add("CloseButtonVisible", "false");
			infoTable.Add("PopupIcon", "icon_caution");

            string ticket = ((int)PopupType.AlertConfirmCancel).ToString();
            Definition messageDef = new Definition(ticket);
            messageDef.AttributeMap = infoTable;

            Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(this.ConfirmRestart), messageDef);
            isShowingAlert = true;
        }
    }

	public void ResumeGame()
	{

		if (this.isReady && this.isShowing)
		{
			if (this.responseHandler != null)
			{
				// Cancel is reported before the hide request, so the handler runs while this popup
				// is still flagged as showing.
				this.responseHandler(PopupResponse.Cancel);
			}
			Manager.PopupManager.HidePopup(this.showTicket);
		}
	}

	public void ExitPressed()
	{
		Localization localization = Localization.instance;
		if (this.isReady && this.isShowing)
		{
			// The tutorial exits at once, as if the confirmation had been accepted.
			if (Manager.SceneManager.CurrentScene.ToString() == System.Enum.GetName(typeof(Scene), Scene.Tutorial))
			{
				this.ConfirmExit(PopupResponse.Confirm);
			}
			else
			{
				Hashtable infoTable = new Hashtable();
				infoTable.Add("Title", localization.Get("txt_CWarning"));
				infoTable.Add("Message", localization.Get("txt_ExitMsg"));
				infoTable.Add("CloseButtonVisible", "false");
				infoTable.Add("PopupIcon", "icon_caution");

				string ticket = ((int)PopupType.AlertConfirmCancel).ToString();
				Definition messageDef = new Definition(ticket);
				messageDef.AttributeMap = infoTable;
				
				Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(this.ConfirmExit), messageDef);
				isShowingAlert = true;
			}
		}
	}

	private void ConfirmExit(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Confirm:
			// Confirming leaves the tutorial: ActiveTutorial is cleared, and isPassedTutorial is
			// set and saved only the first time.
			Manager.UserProfileManager.ActiveTutorial = false;
			if (this.isReady && this.isShowing)
			{
				if (this.responseHandler != null)
				{
					this.responseHandler(PopupResponse.Close);
				}
				Manager.PopupManager.HidePopup(this.showTicket);
			}

			if (!Manager.UserProfileManager.isPassedTutorial) 
			{
				Manager.UserProfileManager.isPassedTutorial = true;
				Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
			}
			Debug.Log("ConfirmExit - LastScene :"+System.Enum.GetName(typeof(Scene), Manager.SceneManager.LastScene));
			// Returns to the options scene when the player came from there, otherwise to map
			// selection.
			if (Manager.SceneManager.LastScene == Scene.Option)
			{
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
			}
			else
			{
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
			}
			break;
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			isShowingAlert = false;
			break;
		}
	}

	private void ConfirmRestart(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Confirm:
			if (this.isReady && this.isShowing)
			{
				if (this.responseHandler != null)
				{
					this.responseHandler(PopupResponse.Confirm);
				}
				Manager.PopupManager.HidePopup(this.showTicket);
			}
				// The scene reload runs even when the pause popup was no longer ready or showing.
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
			break;
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			isShowingAlert = false;
			break;
		}
	}

	/// <summary>
	/// Works only in single-player mode. It draws a fully transparent button at the right edge, at
	/// mid-height; clicking it makes the LevelManager on the "GameCore" object end the level as a
	/// win, and a visible label then asks the player to continue.
	/// </summary>
	public void OnGUI2()
	{
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
				{
				GUI.color = new Color(0, 0, 0, 0);
				if(GUI.Button(new Rect(Screen.width-100, Screen.height/2-50, 100, 100), "Win"))
				{
						pressWin = true;
						LevelManager LM = GameObject.Find("GameCore").GetComponent<LevelManager>();
						LM.ProcessGameEnd(PlayerWinLose.Win);
				}
				if(pressWin)
				{
					GUI.color = new Color(1, 1, 1, 1);
					GUI.Label(new Rect(Screen.width-100, Screen.height/2-50, 100, 100), "Pressed \"Win\"\nPress continue and wait to win");
				}
				}
	}
}
