/*
 * End-of-battle result screen. SetupPopUp reads a Definition's attribute map to set the localized
 * title and colour, the coin and gem totals, item icons on victory and the win or loss background.
 * It then collects and disables every child UIPanel. Show fades the alpha tween up, and
 * FadeInFinished switches those panels and backgrounds on, plays "Hurray" on the chosen dummy hero
 * after a victory, then fades back down before the manager is told. The OK button leaves through
 * ConfirmPressed; Escape uses the scene manager's back action.
 */
using UnityEngine;
using AlvaVo.LocalizationWorkaround;
using AlvaVo.LegacyMethods;

public class ResultPopup : PopupController
{
	public const string KEY_BATTLE_RESULT = "BattleResult";
	
	public const string KEY_RESULT_TITLE = "ResultTitle";

	public const string KEY_SELECTED_HERO = "SelectedHero";

	public const string KEY_AWARD_COIN_NUM = "AwardCoinNum";

	public const string KEY_PICKED_COIN_NUM = "PickedCoinNum";

	public const string KEY_PICKED_ITEM_ICONS = "PickedItemIcons";

	// Gems related
	public const string KEY_AWARD_GEM_NUM = "AwardGemNum";

	public const string KEY_PICKED_GEM_NUM = "PickedGemNum";

	public const string KEY_BATTLE_REULT = "BattleResult";

	[SerializeField]
	private UISprite screenPlane;
	[SerializeField]
	private UILabel resultTitleLabel;
	[SerializeField]
	private UILabel resultTitleLabelOutline;

	[SerializeField]
	private Color victoryColor;
	[SerializeField]
	private Color failColor;
	[SerializeField]
	private Color drawColor;





	[SerializeField]
	private UILabel okButtonLabel;
	[SerializeField]
	private UILabel[] coinLabels;
	[SerializeField]
	private GameObject okButton;
	[SerializeField]
	private Transform[] dummyHero;
	[SerializeField]
	private UIPanel itemPanel;
	[SerializeField]
	private UITable itemTable;
	[SerializeField]
	private ResultItem iconPrefab;
	[SerializeField]
	private TweenAlpha animationObject;
    [SerializeField]
    private tk2dSprite[] bgGroup;
    [SerializeField]
    private tk2dSpriteCollectionData[] bgData;

	// Gems related
	[SerializeField]
	private Transform gemsInfo;
	[SerializeField]
	private Transform coinsInfo;

	private UIPanel[] panalGroup;
	private Definition def;
	private Configuration config;
	private int heroIndex;

	private int[] resultTitleLblSize = new int[]{60, 60, 60, 60, 60, 50, 50};

	public override PopupType GetPopupType()
	{
		return PopupType.Result;
	}

	void Update()
	{
		// Acts on key release and checks neither isReady nor isShowing.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Manager.SceneManager.OnClickBack();
		}
	}

	/// <summary>
	/// Hides every background sprite until FadeInFinished. panalGroup must already be filled by
	/// SetupPopUp, since foreach over a null array throws.
	/// </summary>
	void Start()
	{
		foreach (UIPanel panel in this.panalGroup)
		{
			if (panel != null)
			{
				panel.enabled = false;
			}
		}

		for (int i = 0; i<bgGroup.Length; i++) 
		{
			bgGroup[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Each enable adds HandleBackButtonClick to the OK button's dispatcher, so OK leads to
	/// ConfirmPressed.
	/// </summary>
	void OnEnable()
	{
		UIButtonEventDispatcher buttonEvent = okButton.GetComponent<UIButtonEventDispatcher>();

		if (buttonEvent != null)
		{
			buttonEvent.ClickHandler += HandleBackButtonClick;
		}
	}

	public override void SetupPopUp(PopupHandler pHandler, Definition pDef)
	{
		this.responseHandler = pHandler;

		// The text after the hero value's first four characters is a 1-based number, so "xxxx3"
		// gives index 2. Every dummy hero is hidden here, and only the chosen one is shown on
		// victory.
		if (pDef.AttributeMap[KEY_SELECTED_HERO] != null)
		{
			string heroString = (string)pDef.AttributeMap[KEY_SELECTED_HERO];
			this.heroIndex = int.Parse(heroString.Substring(4)) - 1;

			for (int i = 0; i < dummyHero.Length; ++i)
			{
                this.dummyHero[i].gameObject.SetActiveRecursivelyLegacy(false);
			}
		}

		// An unknown title value leaves the label text and colour unchanged; the font and style
		// are still adjusted below.
		if (pDef.AttributeMap[KEY_RESULT_TITLE] != null)
		{
			if (pDef.GetAttributeValue(KEY_RESULT_TITLE) == "Victory")
			{
				this.resultTitleLabel.text = Localization.instance.Get("txt_Victory");
				this.resultTitleLabel.color = victoryColor;

            }
			else if (pDef.GetAttributeValue(KEY_RESULT_TITLE) == "Fail")
			{
				this.resultTitleLabel.text = Localization.instance.Get("txt_Fail");
				this.resultTitleLabel.color = failColor;
            }
            else if (pDef.GetAttributeValue(KEY_RESULT_TITLE) == "Draw")
            {
                this.resultTitleLabel.text = Localization.instance.Get("txt_Draw");
                this.resultTitleLabel.color = drawColor;

            }
		}
		        LocalizationUtil.AdjustLangStyle(this.resultTitleLabel, this.resultTitleLblSize);
        this.resultTitleLabel.font = LocalizationUtil.GetFontTextrure(Localization.instance, this.resultTitleLabel.font);

        // Coins are the award plus the picked count, each optional: 100 awarded and 25 picked show
        // 125 in the label at index 2.
        int totalCoinNum = 0;
		if (pDef.AttributeMap[KEY_AWARD_COIN_NUM] != null)
		{
			totalCoinNum += int.Parse(pDef.GetAttributeValue(KEY_AWARD_COIN_NUM));
		}

		if (pDef.AttributeMap[KEY_PICKED_COIN_NUM] != null)
		{
			totalCoinNum += int.Parse(pDef.GetAttributeValue(KEY_PICKED_COIN_NUM));
		}
		this.coinLabels[2].text = totalCoinNum.ToString();

		// Gems related
		int totalGemNum = 0;
		// Gems add up the same way into the label at index 5.
		if (pDef.AttributeMap[KEY_AWARD_GEM_NUM] != null)
		{
			totalGemNum += int.Parse(pDef.GetAttributeValue(KEY_AWARD_GEM_NUM));
		}
		
		if (pDef.AttributeMap[KEY_PICKED_GEM_NUM] != null)
		{
			totalGemNum += int.Parse(pDef.GetAttributeValue(KEY_PICKED_GEM_NUM));
		}
		this.coinLabels[5].text = totalGemNum.ToString();

		// With no gems the gem row is hidden and the coin row moves 50 units down in local y.
		if (totalGemNum == 0)
		{
			gemsInfo.gameObject.SetActiveRecursivelyLegacy(false);
			this.coinsInfo.localPosition = new Vector3 (this.coinsInfo.localPosition.x, this.coinsInfo.localPosition.y - 50, this.coinsInfo.localPosition.z);
		}

        if (pDef.AttributeMap[KEY_BATTLE_RESULT] != null)
        {
            // The battle result must be stored as a boxed int, because the casts unbox it. Item
            // icons are listed only for a plain victory, not for a draw.
            if (((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerState.StateVictory)
                && pDef.AttributeMap[KEY_PICKED_ITEM_ICONS] != null)
            {
                // Each comma-separated sprite name becomes one ResultItem under itemTable with
                // zero offset and unit scale; Reposition then lays the entries out.
                string[] itemIconList = pDef.GetAttributeValue(KEY_PICKED_ITEM_ICONS).Split(',');

                for (int i = 0; i < itemIconList.Length; ++i)
                {
                    ResultItem resultItem = Instantiate(this.iconPrefab);
                    resultItem.ItemIcon.spriteName = itemIconList[i];
                    resultItem.ItemIcon.MakePixelPerfect();
                    Transform itemTransform = resultItem.transform;
                    itemTransform.parent = this.itemTable.transform;
                    resultItem.gameObject.transform.localPosition = Vector3.zero;
                    resultItem.gameObject.transform.localScale = Vector3.one;

                    // The instance's own UIPanel is removed so its widgets are drawn by a panel
                    // above it.
                    UIPanel resultItemPanel = resultItem.GetComponent<UIPanel>();

                    if (resultItemPanel != null)
                    {
                        Destroy(resultItemPanel);
                    }

                }

                this.itemTable.Reposition();
            }

            // Victory and draw share the win background from bgData[0], and a loss uses bgData[1].
            // Other results keep the current sprite, and ForceBuild rebuilds it in every case.
            if (((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerState.StateVictory) || ((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerState.StateVictoryDraw))
            {
                bgGroup[0].SetSprite(bgData[0],bgData[0].GetSpriteIdByName("results_bg_win"));

            }
            else if ((int)pDef.AttributeMap[KEY_BATTLE_RESULT] == (int)PlayerState.StateLost)
            {
                bgGroup[0].SetSprite(bgData[1],bgData[1].GetSpriteIdByName("results_bg_lost"));
            }

            bgGroup[0].ForceBuild();
        }

		// Child panels are collected once and kept, then stay disabled until the fade-in reaches
		// full alpha.
		if (this.panalGroup == null)
		{
			this.panalGroup = GetComponentsInChildren<UIPanel>();
		}
		foreach (UIPanel panel in this.panalGroup)
		{
			if (panel != null)
			{
				panel.enabled = false;
			}
		}
		this.isReady = true;
	}

	public override void Show()
	{
		Debug.Log(Time.time + "Show");
		this.screenPlane.enabled = true;
		this.screenPlane.gameObject.SetActive(true);

		// Fades from 0 to 1 first and hands the rest to FadeInFinished, which runs at once when
		// there is no tween.
		if (this.animationObject)
		{
			this.animationObject.eventReceiver = base.gameObject;
			this.animationObject.callWhenFinished = "FadeInFinished";
			this.animationObject.from = 0.0f;
			this.animationObject.to = 1.0f;
			this.animationObject.Reset();
			this.animationObject.enabled = true;
		}
		else
		{
			FadeInFinished();
		}
	}
	
	private void FadeInFinished()
	{
		foreach (UIPanel panel in this.panalGroup)
		{
			if (panel != null)
			{
				panel.enabled = true;
			}
		}

		for (int i = 0; i<bgGroup.Length; i++) 
		{
			bgGroup[i].gameObject.SetActive(true);
		}

		// Victory is recognised by comparing the label with the localized victory text set in
		// SetupPopUp; heroIndex is 0 if no hero was given.
		if (this.resultTitleLabel.text == Localization.instance.Get("txt_Victory"))
		{
            this.dummyHero[this.heroIndex].gameObject.SetActiveRecursivelyLegacy(true);
			this.dummyHero[this.heroIndex].GetComponent<Animation>().Play("Hurray");
		}

		// isReady stays false through the second fade, from 1 back to 0, which ends in
		// OnShowAnimationEnd.
		this.isShowing = true;
		this.isReady = false;

		if (this.animationObject)
		{
			this.animationObject.eventReceiver = base.gameObject;
			this.animationObject.callWhenFinished = "OnShowAnimationEnd";
			this.animationObject.from = 1.0f;
			this.animationObject.to = 0.0f;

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
		this.screenPlane.enabled = true;

		this.isReady = false;
		if (this.animationObject)
		{
			// With no event receiver, the tween fires no callback when this fade ends.
			this.animationObject.eventReceiver = null;
			this.animationObject.from = 0.0f;
			this.animationObject.to = 1.0f;
			this.animationObject.Reset();
			this.animationObject.enabled = true;
		}
	}

	public override void FinishShow()
	{
		Debug.Log(Time.time + "FinishShow");
		this.screenPlane.enabled = true;

		base.FinishShow();
	}

	public override void FinishHide()
	{
		Debug.Log(Time.time + "FinishHide");
		// Turns off the collected panels and destroys the popup, so each result screen is used
		// once.
		foreach (UIPanel panel in this.panalGroup)
		{
			if (panel != null)
			{
				panel.enabled = false;
			}
		}
		this.screenPlane.gameObject.SetActive(false);
		base.FinishHide();
		Destroy(base.gameObject);
	}

	private void HandleBackButtonClick(GameObject sender)
	{
		this.ConfirmPressed();
	}
}
