/*
 * Runs the hero selection screen: a three-slot carousel of hero images, the selected hero's name,
 * description, level and stats, and the back, continue and reset buttons. Start turns the stored
 * hero key into an index, saves each image's starting position as a slot, places the images so the
 * selected one sits in slot 0, and enables only its PlayMaker FSM. The arrow buttons change
 * selectHeroIndex with wrap-around and call SetupUserProfile, which switches the selected hero in
 * the profile manager and refreshes labels and voice; then AnimateHeroSprite tweens the images to
 * their new slots. On first run Start also gives 10 gems and shows a gift popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Entity;
using AlvaVo.LocalizationWorkaround;

public class UserProfilePanel : MonoBehaviour {
    [SerializeField]
    private GameObject backButton;
    [SerializeField]
    private GameObject continueButton;
    [SerializeField]
    private GameObject leftButton;
    [SerializeField]
    private GameObject rightButton;
    [SerializeField]
    private GameObject resetButton;
    /// <summary>
    /// The slot arithmetic (mod 3) and the index wrap (0 to 2) assume exactly three images.
    /// </summary>
    [SerializeField]
    private GameObject[] heroImages;
    [SerializeField]
    private UILabel heroDesc;
    [SerializeField]
    private UILabel heroInfo;
    [SerializeField]
    private UILabel heroNameLb;
    [SerializeField]
    private UILabel[] statusText;

    /// <summary>
    /// Filled in Start, with the same order as heroImages; heroPosition holds the slot positions
    /// taken from the images' starting places.
    /// </summary>
    private List<TweenPosition> heroTweenPosition;
    private List<Vector3> heroPosition;

	private int[] heroDescLblSize = new int[]{25,28,28,28,28,25,20};

    private UserProfileManager userProfileMgr;
    private int selectHeroIndex;

	/// <summary>
	/// Voice source from the last selection, destroyed before a new one plays.
	/// </summary>
	private AudioSource playingVO;
	/// <summary>
	/// Once back or continue is pressed, neither button triggers navigation again; this class never
	/// clears the flag.
	/// </summary>
	private bool buttonClicked = false;

    public void Start() {
        userProfileMgr = Manager.UserProfileManager;
        // For example, "Hero2" gives index 1.
        selectHeroIndex = int.Parse(userProfileMgr.GetSelectedHero().Substring(4)) - 1;
        if (heroImages != null) {
            heroTweenPosition = new List<TweenPosition>();
            heroPosition = new List<Vector3>();

            for (int i = 0; i < heroImages.Length; i++) {
                heroTweenPosition.Add(heroImages[i].GetComponent<TweenPosition>());
                heroTweenPosition[i].enabled = false;
                heroPosition.Add(heroImages[i].transform.localPosition);
                heroImages[i].GetComponentInChildren<PlayMakerFSM>().enabled = (i == selectHeroIndex);
            }
        }
        for (int i = 0; i < heroImages.Length; i++) {
            // With selectHeroIndex 1, image 0 goes to slot 2, image 1 to slot 0 and image 2 to
            // slot 1, so the selected image takes slot 0.
            int offset = (i + 3 - selectHeroIndex) % 3;
            heroImages[i].transform.localPosition = heroPosition[offset];
        }
        AddStatusValue(userProfileMgr.GetSelectedHero());
        SetupUserProfile(selectHeroIndex);

        // The flag is set before the grant, so the gift is given only while it reads false.
        if (!Manager.UserProfileManager.ReceivedWelcomeGift) {
            Manager.UserProfileManager.ReceivedWelcomeGift = true;
            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Message);

            Localization localization = Localization.instance;

            // Subtracting -10 adds 10 gems and saves the shared gem total.
            Manager.UpgradeManager.Purchase(BuyUnit.Gems, -10);

            // Positions are "x, y" strings. The OK label is blank and cancel and close are hidden,
            // so OK is the only way out; the null handler ignores the response.
            Hashtable param = new Hashtable();
            param["TitlePosition"] = "0, 100";
            param["Title"] = localization.Get("txt_StartGameTitle");
            param["MessagePosition"] = "0, -100";
            param["Message"] =localization.Get("txt_StartGameGift");
            param["Image"] = "icon_gem";
            param["ImagePosition"] = "-50, 0";
            param["ImageText"] = "X 10";
            param["ImageTextPosition"] = "45, 0";
            param["OKButtonLabel"] = " ";
            param["CancelButtonVisible"] = "False";
            param["CloseButtonVisible"] = "False";

            string key = ((int)PopupType.Popup_Confirm).ToString();
            Definition def = new Definition(key);
            def.AttributeMap = param;
            Manager.PopupManager.ShowPopup(null, def);
        }
    }
    private void Update() {
        // Escape closes the top popup first and only goes back when no popup is showing.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            PopupManager popupMgr = Manager.PopupManager;
            if (popupMgr.IsShowing) {
                popupMgr.HideLastPopup();
            }
            else {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    /// <summary>
    /// Each button is wired only if it carries a UIButtonEventDispatcher.
    /// </summary>
    public void OnEnable() {
        UIButtonEventDispatcher backBtnContainer = backButton.GetComponent<UIButtonEventDispatcher>();
        if (backBtnContainer != null) {
            backBtnContainer.ClickHandler += HandleBackButtonClick;
        }

        UIButtonEventDispatcher continueBtnContainer = continueButton.GetComponent<UIButtonEventDispatcher>();
        if (continueBtnContainer != null) {
            continueBtnContainer.ClickHandler += HandleContinueButtonClick;
        }

        UIButtonEventDispatcher leftBtnContainer = leftButton.GetComponent<UIButtonEventDispatcher>();
        if (leftBtnContainer != null) {
            leftBtnContainer.ClickHandler += OnClickArrowLeft;
        }

        UIButtonEventDispatcher rightBtnContainer = rightButton.GetComponent<UIButtonEventDispatcher>();
        if (rightBtnContainer != null) {
            rightBtnContainer.ClickHandler += OnClickArrowRight;
        }

        UIButtonEventDispatcher resetBtnContainer = resetButton.GetComponent<UIButtonEventDispatcher>();
        if (resetBtnContainer != null) {
            resetBtnContainer.ClickHandler += HandleResetButtonClick;
        }
    }

    /// <summary>
    /// The selected hero is switched before the profile is read, so level and stats come from the
    /// new hero's profile. The voice clip is chosen by summonIndex, and the method always returns
    /// true.
    /// </summary>
    public bool SetupUserProfile(int summonIndex) {
        string heroKey = ConvertIndexToHeroName(summonIndex);
        selectHeroIndex = summonIndex;

        userProfileMgr.SetSelectedHero(heroKey);

        UserProfile userProfile = userProfileMgr.GetSelectedProfile();

        AddStatusValue(heroKey);
        Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
		heroNameLb.text = Localization.instance.Get(heroDef.GetAttributeValue("name"));
		// The description key is the definition's "Description" value with "_long" added.
		heroDesc.text = Localization.instance.Get(heroDef.GetAttributeValue("Description") + "_long");
		heroDesc.font = LocalizationUtil.GetFontTextrure(Localization.instance, heroDesc.font);
		LocalizationUtil.AdjustLangStyle(heroDesc, heroDescLblSize);
	
        
        Debug.Log("Hero Name:" + "img_charName_" + heroKey);
        heroInfo.text = Localization.instance.Get("txt_Level") + " " + userProfile.HeroLevel;

        if (playingVO != null) {
            Destroy(playingVO.gameObject);
        }

        playingVO = Manager.Audio.SoundControl.PlaySFX(summonIndex);

        return true;
    }

    public void OnLocalize(Localization loc) {
        Debug.Log("OnLocalize called");
    }

    /// <summary>
    /// Reads level entry HeroLevel-1 of the hero's definition, so HeroLevel must be at least 1. It
    /// uses the selected profile's level, which matches heroKey because callers select that hero
    /// first. statusText needs at least three labels.
    /// </summary>
    private void AddStatusValue(string heroKey) {
        ArmyUnitConfiguration armyConfig = Manager.ArmyUnitConfig;
        Definition def = armyConfig.GetDefinitionByInternalKey(heroKey);

        int heroLevel = userProfileMgr.GetSelectedProfile().HeroLevel;
        ObjectLevelDefinition level = (ObjectLevelDefinition)def.LevelArray[heroLevel - 1];
        statusText[0].text = level.GetAttributeValue("maxLife");
        statusText[1].text = level.GetAttributeValue("attackDamage");
        statusText[2].text = level.GetAttributeValue("rangeAtkDamage");
    }

    /// <summary>
    /// Index 0 gives "Hero1"; this is the reverse of the Substring(4) - 1 parsing.
    /// </summary>
    private string ConvertIndexToHeroName(int index) {
        return "Hero" + (index + 1);
    }

    /// <summary>
    /// Uses the same slot formula as Start. Each tween starts from the image's current position,
    /// and Reset restarts it before it is enabled.
    /// </summary>
    private void AnimateHeroSprite() {
        for (int i = 0; i < heroImages.Length; i++) {
            int destIndex = (i + 3 - selectHeroIndex) % 3;
            heroTweenPosition[i].from = heroTweenPosition[i].transform.localPosition;
            heroTweenPosition[i].to = heroPosition[destIndex];
            heroTweenPosition[i].Reset();
            heroTweenPosition[i].enabled = true;
            heroImages[i].GetComponentInChildren<PlayMakerFSM>().enabled = (i == selectHeroIndex);
        }
    }

    public void HandleContinueButtonClick(object sender) {
        // Stores the panel's index as the selected hero before continuing, so the next scene uses
        // it.
        Manager.UserProfileManager.SetSelectedHero(ConvertIndexToHeroName(selectHeroIndex));

		if(!buttonClicked) {
			Manager.SceneManager.OnClickContinue();
		}
		buttonClicked = true;
    }

    public void HandleBackButtonClick(object sender) {
		if(!buttonClicked) {
			Manager.SceneManager.OnClickBack();
		}
		buttonClicked = true;
    }

    public void HandleResetButtonClick(object sender) {

        Hashtable param = new Hashtable();
        // The "[FF0000]" prefix is an NGUI colour tag that makes the title red; the close button
        // is hidden.
        param["Title"] = "[FF0000]" + Localization.instance.Get("txt_Reset");
        param["Message"] = Localization.instance.Get("txt_RestoreProfileMsg");
        param["CloseButtonVisible"] = "False";
        param["PopupIcon"] = "icon_caution";

        string key = ((int)PopupType.Popup_Confirm).ToString();
        Definition def = new Definition(key);
        def.AttributeMap = param;
        Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(PressResetMessage), def);
    }

    public void PressResetMessage(PopupResponse response) {
        switch (response) {
            case PopupResponse.Confirm:
                // Restores the hero shown by the panel, reloads its profile, then redraws the
                // labels.
                userProfileMgr.RestoreDefaultProfile(ConvertIndexToHeroName(selectHeroIndex));
                userProfileMgr.GetSelectedProfile().ReloadUserProfile();
                SetupUserProfile(selectHeroIndex);
                break;
            case PopupResponse.Cancel:
                break;
            case PopupResponse.Close:
                break;
        }
    }

    public void OnClickArrowLeft(GameObject sender) {
        // The first tween's enabled flag serves as the busy check, since all three tweens start
        // together.
        if (heroTweenPosition[0].enabled) {
            return;
        }
        selectHeroIndex--;
        // 0 steps to -1 and wraps to 2.
        selectHeroIndex = selectHeroIndex < 0 ? 2 : selectHeroIndex;
        SetupUserProfile(selectHeroIndex);
        AnimateHeroSprite();
    }

    public void OnClickArrowRight(GameObject sender) {
        if (heroTweenPosition[0].enabled) {
            return;
        }
        selectHeroIndex++;
        // 2 steps to 3 and wraps to 0.
        selectHeroIndex = selectHeroIndex > 2 ? 0 : selectHeroIndex;
        SetupUserProfile(selectHeroIndex);
        AnimateHeroSprite();
    }
}
