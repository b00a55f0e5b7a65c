/*
 * UpgradeManager: levels bought with coins or gems when stage progress allows, items, and the
 * currency totals, all saved.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// Calls UpgradeManager directly on a freshly started game and checks levels, balances and the
/// PlayerPrefs values it saves. Coins are kept per hero under "&lt;hero&gt;_CoinTotal", and gems
/// are shared under "GemTotal". Stage progress is raised through
/// AddKeyPairConfig("Hero1_LastStage_1", …) to open later levels. Purchase subtracts its amount and
/// returns the new total, so Purchase(Gems, -10) grants 10.
/// </summary>
public class UpgradeTests {
    /// <summary>
    /// Hero1 costs 100 coins to reach level 2 (500 to 400, saved as "2" and "400"). Level 3 is
    /// refused until stage progress reaches 3, then costs 300, leaving 100. It is the last level,
    /// and a null config is refused without changing the level.
    /// </summary>
    [Fact]
    public void UpgradesTheHeroForCoinsUntilProgressOrTheLastLevelStopsIt() {
        TestGame.Start();
        UpgradeManager upgrades = Manager.UpgradeManager;
        UserProfile hero = Manager.UserProfileManager.GetSelectedProfile();

        Assert.True(upgrades.Upgrade(PurchaseType.Hero, Manager.ArmyUnitConfig, "Hero1"));
        Assert.Equal(2, hero.HeroLevel);
        Assert.Equal(400, hero.Coins);
        Assert.Equal("2", PlayerPrefs.GetString("Hero1_Hero1"));
        Assert.Equal("400", PlayerPrefs.GetString("Hero1_CoinTotal"));

        Assert.False(upgrades.Upgrade(PurchaseType.Hero, Manager.ArmyUnitConfig, "Hero1"));
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_LastStage_1", "3");
        Assert.True(upgrades.Upgrade(PurchaseType.Hero, Manager.ArmyUnitConfig, "Hero1"));
        Assert.Equal(100, hero.Coins);
        Assert.False(upgrades.Upgrade(PurchaseType.Hero, Manager.ArmyUnitConfig, "Hero1"));
        Assert.False(upgrades.Upgrade(PurchaseType.Hero, null, "Hero1"));
        Assert.Equal(3, hero.HeroLevel);
    }

    /// <summary>
    /// With progress 2, SP02 unlocks for all 10 starting gems, while AH01 is refused and stays at
    /// "-1". U02 costs 200 coins. The SPSlotLimit support is refused with no gems and, once 10 are
    /// added, raises the slot limit to 2.
    /// </summary>
    [Fact]
    public void UnlocksWithTheUnlockPriceAndRefusesShortFunds() {
        TestGame.Start();
        UpgradeManager upgrades = Manager.UpgradeManager;
        UserProfile hero = Manager.UserProfileManager.GetSelectedProfile();
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_LastStage_1", "2");

        Assert.True(upgrades.Upgrade(PurchaseType.SpecialSkill, Manager.SpConfig, "SP02"));
        Assert.Equal("1", hero.SPLevel["SP02"].LevelNum);
        Assert.Equal(0, hero.Gems);
        Assert.Equal("1", PlayerPrefs.GetString("Hero1_SP02"));

        Assert.False(upgrades.Upgrade(PurchaseType.AutoHero, Manager.ArmyUnitConfig, "AH01"));
        Assert.Equal("-1", hero.AllAutoHeroLevel["AH01"].LevelNum);

        Assert.True(upgrades.Upgrade(PurchaseType.Unit, Manager.ArmyUnitConfig, "U02"));
        Assert.Equal(300, hero.Coins);
        Assert.True(upgrades.Upgrade(PurchaseType.Support, Manager.EnvUnitConfig, "SPSlotLimit") == false);
        upgrades.Purchase(BuyUnit.Gems, -10);
        Assert.True(upgrades.Upgrade(PurchaseType.Support, Manager.EnvUnitConfig, "SPSlotLimit"));
        Assert.Equal(2, hero.SpSlotLimit);

        // A unit whose definition names no unlock level is open from the start.
        Manager.ArmyUnitConfig.GetDefinitionByInternalKey("U03").AttributeMap.Remove("unlockLevel");
        upgrades.Purchase(BuyUnit.Gems, -5);
        Assert.True(upgrades.Upgrade(PurchaseType.Unit, Manager.ArmyUnitConfig, "U03"));
    }

    /// <summary>
    /// Two CI20 take the 10 starting gems; the count is saved under "Hero1_CI20_ItemQty" and
    /// reported. CI03 is refused until progress 2, then takes 3 of 10 gems, leaving 7. Nine CI20
    /// cost more than 7 and change nothing.
    /// </summary>
    [Fact]
    public void ItemsAddToTheStoredCountWhenUnlocked() {
        TestGame.Start();
        UpgradeManager upgrades = Manager.UpgradeManager;
        UserProfile hero = Manager.UserProfileManager.GetSelectedProfile();

        Assert.True(upgrades.PurchaseItem("CI20", 2));
        Assert.Equal(0, hero.Gems);
        Assert.Equal(2, hero.BeforeGameItemQty["CI20"]);
        Assert.Equal("2", PlayerPrefs.GetString("Hero1_CI20_ItemQty"));
        Assert.Contains("[PVE] Purchase Item {ID=CI20, Qty=2}", Muneris.Appevent.AppEvents.Reported);

        upgrades.Purchase(BuyUnit.Gems, -10);
        Assert.False(upgrades.PurchaseItem("CI03"));
        Manager.UserProfileManager.AddKeyPairConfig("Hero1_LastStage_1", "2");
        Assert.True(upgrades.PurchaseItem("CI03"));
        Assert.Equal(1, hero.InGameItemQty["CI03"]);
        Assert.Equal(7, hero.Gems);
        Assert.False(upgrades.PurchaseItem("CI20", 9));
        Assert.Equal(7, hero.Gems);
    }

    /// <summary>
    /// Gems go from 10 to 20 and stay shared, while the 50 coins spent come only from Hero1 (500 to
    /// 450); Hero2 still has 500.
    /// </summary>
    [Fact]
    public void CoinsAreEachHerosAndGemsAreShared() {
        TestGame.Start();
        Assert.Equal(20, Manager.UpgradeManager.Purchase(BuyUnit.Gems, -10));
        Assert.Equal(450, Manager.UpgradeManager.Purchase(BuyUnit.Coins, 50));

        Manager.UserProfileManager.SetSelectedHero("Hero2");
        UserProfile hero2 = Manager.UserProfileManager.GetSelectedProfile();
        Assert.Equal(500, hero2.Coins);
        Assert.Equal(20, hero2.Gems);
        Assert.Equal("450", PlayerPrefs.GetString("Hero1_CoinTotal"));
        Assert.Equal("20", PlayerPrefs.GetString("GemTotal"));
    }

    /// <summary>
    /// A profile fetched before SetSelectedHero reports the new hero's coins: Hero2's 500 less 100
    /// gives 400, while Hero1's saved 50 is untouched.
    /// </summary>
    [Fact]
    public void AProfileKeptBeforeAHeroSwitchBuysWithTheNewHerosCoins() {
        TestGame.Start();
        Assert.Equal(50, Manager.UpgradeManager.Purchase(BuyUnit.Coins, 450));
        UserProfile kept = Manager.UserProfileManager.GetSelectedProfile();
        Manager.UserProfileManager.SetSelectedHero("Hero2");
        Assert.Equal(400, Manager.UpgradeManager.Purchase(BuyUnit.Coins, 100));
        Assert.Equal(400, kept.Coins);
        Assert.Equal("400", PlayerPrefs.GetString("Hero2_CoinTotal"));
        Assert.Equal("50", PlayerPrefs.GetString("Hero1_CoinTotal"));
    }
}
