/*
 * Each UpgradeButton shows one upgradable entry and keeps its label, price, currency icon, lock
 * and max state up to date. SetupButton stores the purchase type, configuration, definition and
 * level, then calls RefreshButton. RefreshButton recomputes every display value and the flags
 * notEnoughCash, isLocked and isMaxLevel from the definition and the selected profile. A click
 * refreshes first and then opens the upgrade popup with ConfirmUpgrade as its callback. Confirming
 * either runs ClickUpgrade or shows a funds warning, which leads to the gem or coin shop popup;
 * closing that popup refreshes the tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AlvaVo.LegacyMethods;
using AlvaVo.LocalizationWorkaround;

public class UpgradeButton : MonoBehaviour
{
	/// <summary>
	/// Attribute keys read from the definition's AttributeMap and from per-level definitions.
	/// </summary>
	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private const string KEY_UNLOCK_PRICE = "unlockPrice";

	public delegate void PurchaseHandler(BuyUnit uType);
	/// <summary>
	/// Assigned by the owning tab and invoked only from OnWarningPopupClose when that popup is
	/// confirmed.
	/// </summary>
	public PurchaseHandler OnNotEnoughCash;

	private PurchaseType purType;
	private BuyUnit buyUnit;
	/// <summary>
	/// These flags are set only by RefreshButton, so the click and popup handlers read the state of
	/// the most recent refresh.
	/// </summary>
	protected bool notEnoughCash;
	protected bool isLocked;
	protected bool isMaxLevel;
	/// <summary>
	/// Kept so that ConfirmUpgrade can set SkipAnimation on the popup it opened.
	/// </summary>
	private UpgradePopup upgradePopup;
	private UpgradeManager upgradeMgr;

	protected Configuration config;
	protected Definition def;
	protected int currentLevel;
	protected UITabHost tabHost;

	protected UIPanel buttonHolder;

	#region - Properties
	[SerializeField]
	protected UILabel buttonLabel;
	[SerializeField]
	protected UILabel levelLabel;
	[SerializeField]
	protected UISprite buyUnitSprite;
	[SerializeField]
	protected UILabel buyAmountLabel;
	[SerializeField]
	protected UISprite lockedIcon;
	[SerializeField]
	protected UILabel unlockMsg;
	[SerializeField]
	protected UISprite upgradeIcon;
	[SerializeField]
	protected UILabel upgradeTitle;
	[SerializeField]
	protected UIImageButton upgradeButton;
	[SerializeField]
	protected UILabel newLabel;
	#endregion

	/// <summary>
	/// Size tables handed to LocalizationUtil.AdjustLangStyle for unlockMsg, upgradeTitle and
	/// buyAmountLabel.
	/// </summary>
	private int[] unlockMsgLblSize = { 22, 22, 22, 22, 22, 22, 22, 18, 18 };
	private int[] heroTitleLblSize = { 28, 28, 28, 28, 28, 20, 20 };
	private int[] amountLblSize = { 32, 32, 32, 32, 32, 32, 32, 28, 28 };

	public void Awake()
	{
		upgradeMgr = Manager.UpgradeManager;
	}

	public virtual void SetupButton(UIPanel buttonHolder, PurchaseType type, Configuration config, Definition def, int currentLevel)
	{
		// ClickUpgrade uses tabHost.CurrentTab directly, so the button is expected to sit under a
		// UITabHost.
		tabHost = NGUITools.FindInParents<UITabHost>(gameObject);
		this.buttonHolder = buttonHolder;
		purType = type;
		this.config	= config;
		this.def = def;
		// Item purchases are always shown at level 0, whatever level is passed in.
		if (purType == PurchaseType.Item)
		{
			this.currentLevel = 0;
		}
		else
		{
			this.currentLevel = currentLevel;
		}
		// Renames the parent item after the enum name and the key; for example, Hero with key k
		// gives "Hero_k".
		transform.parent.name = type + "_" + def.Key;

		// When AutoUnlock returns true, the level is read again from the profile and overrides the
		// value set above.
		if (Manager.UpgradeManager.AutoUnlock(purType, config, def))
		{
			this.currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
		}

		RefreshButton();
	}

	public virtual void RefreshButton()
	{
		// The flags are cleared first so that a state from an earlier refresh cannot carry over.
		notEnoughCash = false;
		isLocked = false;
		isMaxLevel = false;

		// Restores the default price colour, because an earlier refresh may have turned it red.
		buyAmountLabel.color = new Color(66f / 256f, 41f / 256f, 26f / 256f, 1f);

		Localization localization = Localization.instance;
		buttonLabel.text = localization.Get("txt_LevelUp");
		buttonLabel.font = LocalizationUtil.GetFontTextrure(localization, buttonLabel.font);
		
		// Definition-level fallbacks: a missing buyUnit becomes "0", which Enum.Parse reads as the
		// numeric value 0, and a missing unlockPrice becomes 0.
		string buyUnitStr =  def.AttributeMap[KEY_BUY_UNIT] == null ? "0" : def.AttributeMap[KEY_BUY_UNIT].ToString();
		int buyAmount = def.AttributeMap[KEY_UNLOCK_PRICE] == null ? 0 : int.Parse(def.AttributeMap[KEY_UNLOCK_PRICE].ToString());
		ObjectLevelDefinition currLevelDef = config.GetSpecificLevel(def.Key, currentLevel);
		// The level view is used only when a level definition exists, the level is not -1 and the
		// type is not Item. The price then comes from the level's upgradePrice; a level priced
		// "Max" keeps the unlock price. For example, upgradePrice "500" gives buyAmount 500.
		if (currLevelDef !=null && currentLevel != -1 && purType != PurchaseType.Item)
		{
			levelLabel.text = localization.Get("txt_Level") + " " + currentLevel;
			levelLabel.font = LocalizationUtil.GetFontTextrure(localization, levelLabel.font);
			
			buyUnitStr = currLevelDef.GetAttributeValue(KEY_BUY_UNIT);
			if (!currLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE).Equals("Max"))
			{
				buyAmount = int.Parse(currLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE));
			}
		}
		else
		{
			// Without a level view, the level text is cleared and the button reads as a purchase
			// instead of a level-up.
			levelLabel.text = string.Empty;
			buttonLabel.text = localization.Get("txt_Buy");
			buttonLabel.font = LocalizationUtil.GetFontTextrure(localization, buttonLabel.font);
		}
		// Enum.Parse throws when the string names no BuyUnit member.
		buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), buyUnitStr);

		buyUnitSprite.enabled = true;
		// Coins show the gold icon; every other unit shows the gem icon.
		buyUnitSprite.spriteName = (buyUnit == BuyUnit.Coins) ? "icon_gold" : "icon_gem";
		buyUnitSprite.MakePixelPerfect();
		buyAmountLabel.text = buyAmount.ToString();

		LocalizationUtil.AdjustLangStyle(buyAmountLabel, amountLblSize);

		buyAmountLabel.font = LocalizationUtil.GetFontTextrure(localization, buyAmountLabel.font);

		// lock upgrades that are not unlocked yet
		UserProfile curProfile = Manager.UserProfileManager.GetSelectedProfile();
		// Progress is the last dungeon and its last stage, mapped by DungeonConfig to a stage
		// level. For example, a NextUnlockLevel of 12 against a stage level of 10 locks the entry
		// and formats 12 into the lock message.
		int lastDungeon = curProfile.GetLastDungeon();
		int lastStage = curProfile.GetLastStage(lastDungeon);
		int curStageLevel = Manager.DungeonConfig.GetStageLevel(lastDungeon, lastStage);
		if (Manager.UpgradeManager.NextUnlockLevel(purType, def) > curStageLevel)
		{
			isLocked = true;
			buyAmountLabel.text = localization.Get("txt_Lock");
			LocalizationUtil.AdjustLangStyle(buyAmountLabel, amountLblSize);

			buyAmountLabel.font = LocalizationUtil.GetFontTextrure(localization, buyAmountLabel.font);

			unlockMsg.enabled = true;
			int unlockStage = Manager.UpgradeManager.NextUnlockLevel(purType, def);
			unlockMsg.text = string.Format(localization.Get("txt_LockMsg"), unlockStage);

			unlockMsg.font = LocalizationUtil.GetFontTextrure(localization, unlockMsg.font);
			
			LocalizationUtil.AdjustLangStyle(unlockMsg, unlockMsgLblSize);

			levelLabel.enabled = false;
			buttonLabel.enabled = false;
			buyUnitSprite.enabled = false;
		}
		else
		{
			unlockMsg.enabled = false;
			levelLabel.enabled = true;
			buttonLabel.enabled = true;
			
			// The new badge appears only while the current stage level equals the definition's
			// unlockLevel exactly, and never at stage level 1.
			if (curStageLevel != 1 
				&& def.AttributeMap[KEY_UNLOCK_LEVEL] != null 
				&& int.Parse(def.GetAttributeValue(KEY_UNLOCK_LEVEL)) == curStageLevel)
			{
				newLabel.enabled = true;
			}
			else
			{
				newLabel.enabled = false;
			}
		}

		lockedIcon.enabled = isLocked;

		// Max is checked after the lock check, so its text replaces the lock or price text. It
		// applies when the level count is below currentLevel, or when a real level (LevelNum not
		// "-1") is priced "Max".
		if (def.LevelArray.Count < currentLevel || (currLevelDef != null && currLevelDef.LevelNum != "-1" && currLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE).Equals("Max")))
		{
			isMaxLevel = true;
			buyAmountLabel.text = localization.Get("txt_Max");
			LocalizationUtil.AdjustLangStyle(buyAmountLabel, amountLblSize);
			buyAmountLabel.font = LocalizationUtil.GetFontTextrure(localization, buyAmountLabel.font);

			buttonLabel.text = localization.Get("txt_MaxLevel");
			buttonLabel.font = LocalizationUtil.GetFontTextrure(localization, buttonLabel.font);
			buyUnitSprite.enabled = false;
		}

		upgradeIcon.spriteName = (string)def.AttributeMap["icon"];
		upgradeTitle.text = localization.Get(def.GetAttributeValue("name"));
		LocalizationUtil.AdjustLangStyle(upgradeTitle, heroTitleLblSize);

		upgradeTitle.font = LocalizationUtil.GetFontTextrure(localization, upgradeTitle.font);

		// Funds are compared in the chosen currency; for example, 300 coins against a price of 500
		// sets notEnoughCash. The red colour is applied only when the entry is neither locked nor
		// at max.
		int unitAmount = (buyUnit == BuyUnit.Coins) ? curProfile.Coins : curProfile.Gems;
		if (unitAmount < buyAmount)
		{
			notEnoughCash = true;
			if (!isMaxLevel && !isLocked)
			{
				buyAmountLabel.color = Color.red;
			}
		}
	}

	/// <summary>
	/// Refreshes first so the flags match the current funds and progress. A locked or maxed entry
	/// does nothing; every other case plays the sound and opens the upgrade popup, and the funds
	/// check is made later in ConfirmUpgrade.
	/// </summary>
	private void OnClick()
	{
		RefreshButton();
		if (isLocked || isMaxLevel)
		{
			// nothing to do
		}
		else if (notEnoughCash && !isMaxLevel)
		{
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
			upgradePopup = (UpgradePopup)Manager.PopupManager.ShowPopup(PopupType.Upgrade, ConfirmUpgrade, config, def);
		}
		else
		{
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
			upgradePopup = (UpgradePopup)Manager.PopupManager.ShowPopup(PopupType.Upgrade, ConfirmUpgrade, config, def);
		}
	}

	/// <summary>
	/// Opens an info-only popup with the icon, localized description and name, a fixed layout and
	/// no OK or Cancel button.
	/// </summary>
	public virtual void OnClickIcon()
	{
		Localization localization = Localization.instance;

		Hashtable popupConfig = new Hashtable();
		popupConfig.Add("Image", def.AttributeMap["icon"]);
		popupConfig.Add("ImagePosition", "4,65");
		popupConfig.Add("ImageBGPosition", "0,65");
		popupConfig.Add("ImageScale", "112,112");
		popupConfig.Add("Message", localization.Get((string)def.AttributeMap["Description"]));
		popupConfig.Add("MessagePosition", "0,-120");
		popupConfig.Add("MessageLineWidth", "460");

		// The language at index 6 of the localization list gets a smaller message scale.
		if (Localization.instance.currentLanguage == Localization.instance.languages[6].name)
		{
			popupConfig.Add("MessageScale", "18,18");
		}
		else
		{
			popupConfig.Add("MessageScale", "20,20");
		}

		popupConfig.Add("Title", localization.Get((string)def.AttributeMap["name"]));
		popupConfig.Add("TitlePosition", "0,0");
		popupConfig.Add("OKButtonVisible", "False");
		popupConfig.Add("CancelButtonVisible", "False");

		// Popup settings travel as the AttributeMap of a Definition keyed by the message popup type.
		string key = ((int)PopupType.Massage).ToString();
		Definition info = new Definition(key);
		info.AttributeMap = popupConfig;
		Manager.PopupManager.ShowPopup(null, info);

		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
	}

	/// <summary>
	/// The level is read before the upgrade so the event can record the change. Everything below
	/// runs only if Upgrade returns true. For key k going from 2 to 3, the parameters are ID=k,
	/// ToLevel=k:3 and k=2&gt;3, and the event name is "[GameMode] Upgrade Hero".
	/// </summary>
	public virtual void ClickUpgrade()
	{
		int beforeUpgradedLv = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
		if (upgradeMgr.Upgrade(purType, config, def.Key))
		{
			// First upgrade hero event
			if (purType == PurchaseType.Hero)
			{				
				Manager.MunerisController.LogPPA("1stUpgradeHero");
			}

			currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);
			tabHost.CurrentTab.RefreshTab();
			Manager.Audio.SoundControl.PlaySFX(SoundControl.LvupSFX);

			Dictionary<string, string> upgradeCheck = new Dictionary<string, string>();
			upgradeCheck.Add("ID", def.Key);
			upgradeCheck.Add("ToLevel", def.Key + ":" + currentLevel);
			upgradeCheck.Add(def.Key, beforeUpgradedLv + ">" + currentLevel);
			Muneris.Appevent.AppEvents.report("[" + Manager.UserProfileManager.GetSelectedProfile().GameMode + "] " + "Upgrade " + System.Enum.GetName(typeof(PurchaseType), purType))
			.setParameters(upgradeCheck)
			.execute();
		}
	}

	/// <summary>
	/// Confirming without enough funds skips the upgrade popup's animation and shows a
	/// currency-specific warning that leads to OnNotEnoughPopupClose; confirming with enough funds
	/// upgrades. Cancel and Close do nothing.
	/// </summary>
	void ConfirmUpgrade(PopupResponse response)
	{
		switch (response)
		{
			case PopupResponse.Confirm:
				if (notEnoughCash)
				{
					upgradePopup.SkipAnimation = true;
					Hashtable popupConfig = new Hashtable();
					if (buyUnit == BuyUnit.Gems)
					{
						popupConfig.Add("Title", Localization.instance.Get("txt_NotEnoughGemsTitle"));
						popupConfig.Add("Message", Localization.instance.Get("txt_NotEnoughGemsMsg"));
					}
					else
					{
						popupConfig.Add("Title", Localization.instance.Get("txt_NotEnoughCoinTitle"));
						popupConfig.Add("Message", Localization.instance.Get("txt_NotEnoughCoinMsg"));
					}
					popupConfig.Add("OKButtonLabel", " ");
					popupConfig.Add("CancelButtonLabel", " ");
					popupConfig.Add("CloseButtonVisible", "false");
					popupConfig.Add("PopupIcon", "icon_caution");

					string key = ((int)PopupType.Massage).ToString();
					Definition info = new Definition(key);
					info.AttributeMap = popupConfig;
					Manager.PopupManager.ShowPopup(OnNotEnoughPopupClose, info);
				}
				else
				{
					ClickUpgrade();
				}
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				break;
		}
	}

	/// <summary>
	/// Confirming the warning opens the FreeGems popup for gems or the Transfer popup for coins;
	/// both report back to OnShopPopupClose.
	/// </summary>
	public void OnNotEnoughPopupClose(PopupResponse response)
	{
		switch (response)
		{
			case PopupResponse.Confirm:
				if (buyUnit == BuyUnit.Gems)
				{
					Manager.PopupManager.ShowPopup(PopupType.FreeGems, OnShopPopupClose, null, null);
				}
				else
				{
					Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose, null, null);
				}
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				break;
		}
	}

	/// <summary>
	/// Confirm and Close refresh the current tab so the new balance is shown; Cancel leaves it as
	/// it is.
	/// </summary>
	public void OnShopPopupClose(PopupResponse response)
	{
		switch (response)
		{
			case PopupResponse.Confirm:
				if (tabHost != null)
				{
					tabHost.RefreshCurrentTab();
				}
				break;
			case PopupResponse.Cancel:
				break;
			case PopupResponse.Close:
				if (tabHost != null)
				{
					tabHost.RefreshCurrentTab();
				}
				break;
		}
	}

	/// <summary>
	/// Picks the coin or gem text from the sprite name that RefreshButton set; confirming goes to
	/// OnWarningPopupClose.
	/// </summary>
	private void ShowWarningPopup()
	{
		Localization localization = Localization.instance;
		
		Hashtable popupConfig = new Hashtable();
		if (buyUnitSprite.spriteName == "icon_gold")
		{
			popupConfig.Add("Title", localization.Get("txt_NotEnoughCoinTitle"));
			popupConfig.Add("Message", localization.Get("txt_NotEnoughCoinMsg"));	
		}
		else
		{
			popupConfig.Add("Title", localization.Get("txt_NotEnoughGemsTitle"));
			popupConfig.Add("Message", localization.Get("txt_NotEnoughGemsMsg"));
		}
		popupConfig.Add("PopupIcon", "icon_caution");
		popupConfig.Add("OKButtonLabel", " ");
		popupConfig.Add("CancelButtonVisible", "False");
		
		string key = ((int)PopupType.Massage).ToString();
		Definition info = new Definition(key);
		info.AttributeMap = popupConfig;
		Manager.PopupManager.ShowPopup(OnWarningPopupClose, info);
	}
	
	public void OnWarningPopupClose(PopupResponse response)
	{
		// Passes the currency on to the handler registered by the owning tab, if one is set.
		if (response == PopupResponse.Confirm && OnNotEnoughCash != null)
		{
			OnNotEnoughCash(buyUnit);
		}
	}
};
