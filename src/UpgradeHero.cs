/*
 * Builds the hero tab in a fixed order. First comes one button for the selected hero at the
 * profile's HeroLevel. Then comes one button per partner entry in AllAutoHeroLevel, set up as
 * AutoHero from ArmyUnitConfig, and then one button per SPLevel entry from SpConfig using the
 * skill prefab. After building, it repositions the table, updates the UIButton colour and hides
 * the panel without animation. ShowPanel and the shop routing work as in the army tab: buttons are
 * activated and refreshed on show, and the not-enough-funds callbacks open the gem or coin shop
 * and refresh the tab on close.
 */
using UnityEngine;
using System.Collections.Generic;
using AlvaVo.LegacyMethods;

public class UpgradeHero : UITabController
{
	public GameObject upgardeHeroItem;
	public GameObject upgradeSPItem;
	[SerializeField]
	private UITable addTarget;
	[SerializeField]
	private UITabHost tabHost;
	private List<UpgradeButton> upgradeButtonList;

	public void Start()
	{
		UIPanel buttonOwner = NGUITools.FindInParents<UIPanel>(gameObject);
		UserProfileManager profileManager = Manager.UserProfileManager;
		upgradeButtonList = new List<UpgradeButton>();

		// Create hero upgrade button
		GameObject go = Instantiate(upgardeHeroItem);
		go.transform.parent = addTarget.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		// The hero and the partners share the upgardeHeroItem prefab, which must contain an
		// UpgradeHeroButton.
		UpgradeButton upgradeButton = go.GetComponentInChildren<UpgradeHeroButton>();
		// The hero's definition comes from the selected hero key, and its level comes from
		// HeroLevel rather than from a level map.
		Definition def = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(profileManager.GetSelectedHero());
		upgradeButton.SetupButton(buttonOwner, PurchaseType.Hero, Manager.ArmyUnitConfig, def, profileManager.GetSelectedProfile().HeroLevel);
		upgradeButton.OnNotEnoughCash = OnNotEnoughCash;
		upgradeButtonList.Add(upgradeButton);

		// Create partner upgrade buttons
		int partnerCount = 0;
		// The loop runs over a copy of the profile's partner map, so changes to the original
		// during setup cannot disturb it.
		Dictionary<string, ObjectLevelDefinition> autoHeroLevelDic = new Dictionary<string, ObjectLevelDefinition>(profileManager.GetSelectedProfile().AllAutoHeroLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> partner in autoHeroLevelDic)
		{
			Configuration partnerConfig = Manager.ArmyUnitConfig;
			def = partnerConfig.GetDefinitionByInternalKey(partner.Key);
			
			go = Instantiate(upgardeHeroItem);
			go.transform.parent = addTarget.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			
			upgradeButton = go.GetComponentInChildren<UpgradeHeroButton>();
			// int.Parse throws if a stored LevelNum is not numeric.
			upgradeButton.SetupButton(buttonOwner, PurchaseType.AutoHero, partnerConfig, def, int.Parse(partner.Value.LevelNum));
			upgradeButton.OnNotEnoughCash = OnNotEnoughCash;
			upgradeButtonList.Add(upgradeButton);
			partnerCount++;
		}

		// Create skill upgrade buttons
		partnerCount = 0;
		// The skill buttons are created from the skill prefab and looked up in SpConfig rather
		// than ArmyUnitConfig.
		Dictionary<string, ObjectLevelDefinition> skillLevelDic = new Dictionary<string, ObjectLevelDefinition>(profileManager.GetSelectedProfile().SPLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> skill in skillLevelDic)
		{
			Configuration spConfig = Manager.SpConfig;
			def = spConfig.GetDefinitionByInternalKey(skill.Key);
			
			go = Instantiate(upgradeSPItem);
			go.transform.parent = addTarget.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = Vector3.zero;
			
			// The skill prefab must contain an UpgradeSPButton.
			upgradeButton = go.GetComponentInChildren<UpgradeSPButton>();
			upgradeButton.SetupButton(buttonOwner, PurchaseType.SpecialSkill, spConfig, def, int.Parse(skill.Value.LevelNum));
			upgradeButton.OnNotEnoughCash = OnNotEnoughCash;
			upgradeButtonList.Add(upgradeButton);
			partnerCount++;
		}

		addTarget.Reposition();

		// Requires a UIButton component on this same object.
		this.GetComponent<UIButton>().UpdateColor(false, true);
		ShowPanel(false, false);
	}

	public override void ShowPanel(bool show)
	{
		ShowPanel(show, true);
	}

	public override void ShowPanel(bool show, bool playAnimation)
	{
		base.ShowPanel(show, playAnimation);
		if (show)
		{
			// Only the show path allows for a list that Start has not built yet; the hide path
			// assumes Start has already run.
			if (upgradeButtonList != null)
			{
				for (int i = 0; i < upgradeButtonList.Count; i++)
				{
					// Reactivates each item and then refreshes it, so the shown prices and locks
					// match current funds and progress.
					ActiveRecursion.SetActiveRecursivelyLegacy(upgradeButtonList[i].transform.parent.gameObject, true);
					upgradeButtonList[i].RefreshButton();
				}
			}
		}
		else
		{
			for (int i = 0; i < upgradeButtonList.Count; i++)
			{
				ActiveRecursion.SetActiveRecursivelyLegacy(upgradeButtonList[i].transform.parent.gameObject, false);
			}
		}
		addTarget.Reposition();
	}

	/// <summary>
	/// Gems lead to the FreeGems popup and coins to the Transfer popup; both return to
	/// OnShopPopupClose.
	/// </summary>
	public void OnNotEnoughCash(BuyUnit uType)
	{
		if (uType == BuyUnit.Gems)
		{
			Manager.PopupManager.ShowPopup(PopupType.FreeGems, OnShopPopupClose, null, null);
		}
		else
		{
			Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose, null, null);
		}
	}

	/// <summary>
	/// Confirm and Close refresh the current tab when a tab host is assigned; Cancel does nothing.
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
};
