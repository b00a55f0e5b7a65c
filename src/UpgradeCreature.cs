/*
 * Builds the army unit tab. Start walks a copy of the profile's army level map and keeps only keys
 * that ArmyUnitConfig recognizes as units. For each one it instantiates the item prefab under the
 * table and sets up its UpgradeCreatureButton as a Unit purchase at the stored level, then hides
 * the panel without animation. ShowPanel activates and refreshes every button, or deactivates them
 * all, and then repositions the table. The tab also receives the buttons' not-enough-funds
 * callbacks and opens the matching shop popup.
 */
using UnityEngine;
using System.Collections.Generic;
using AlvaVo.LegacyMethods;

public class UpgradeCreature : UITabController
{
	public GameObject upgradeCreatureItem;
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
		// The loop runs over a copy, so changes to the profile's map made during button setup
		// cannot disturb it.
		Dictionary<string, ObjectLevelDefinition> levelList = new Dictionary<string, ObjectLevelDefinition>(profileManager.GetSelectedProfile().AllArmyLevel);
		foreach (KeyValuePair<string, ObjectLevelDefinition> level in levelList)
		{
			Configuration config = Manager.ArmyUnitConfig;
			// Keys that ArmyUnitConfig does not recognize as units produce no button.
			if (!Manager.ArmyUnitConfig.IsUnitKey(level.Key))
			{
				config = Manager.EnvUnitConfig;
			}
			else
			{
				Definition def = config.GetDefinitionByInternalKey(level.Key);

				GameObject go = Instantiate(upgradeCreatureItem);
				go.transform.parent = addTarget.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;

				// The prefab must contain an UpgradeCreatureButton; otherwise the next line fails
				// on null.
				UpgradeCreatureButton upgradeButton = go.GetComponentInChildren<UpgradeCreatureButton>();

				upgradeButton.SetupButton(buttonOwner, PurchaseType.Unit, config, def, int.Parse(level.Value.LevelNum));
				upgradeButton.OnNotEnoughCash = OnNotEnoughCash;

				upgradeButtonList.Add(upgradeButton);
			}
		}

		addTarget.Reposition();
		ShowPanel(false, false);
	}

	/// <summary>
	/// The single-argument overload always animates.
	/// </summary>
	public override void ShowPanel(bool show)
	{
		ShowPanel(show, true);
	}

	public override void ShowPanel(bool show, bool playAnimation)
	{
		base.ShowPanel(show, playAnimation);
		if (show)
		{
			for (int i = 0; i < upgradeButtonList.Count; i++)
			{
				// Reactivates the instantiated item and then refreshes it, so the prices and locks
				// reflect funds and progress at the moment the panel is shown.
				ActiveRecursion.SetActiveRecursivelyLegacy(upgradeButtonList[i].transform.parent.gameObject, true);
				upgradeButtonList[i].RefreshButton();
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
	/// Gems lead to the FreeGems popup and coins to the Transfer popup; closing either returns to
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
