/*
 * Spends coins or gems to level up heroes, units, special skills and support items, and to buy
 * consumable items, with each purchase gated by how far the player has got through dungeon stages.
 * Upgrade reads the selected profile's current level and picks a price: the definition's unlock
 * price when the level is "-1", otherwise the current level's upgrade price. It then runs the
 * progress check through IsLocked and NextUnlockLevel, writes the next level into the profile and
 * stores it in key-pair config. PurchaseItem uses the same currency check for consumables, then
 * adds to a stored per-hero quantity and reports an app event. Purchase is the one place that
 * takes currency and saves running totals; coins are kept per hero and gems under a single shared
 * key.
 */
using System.Collections.Generic;
using UnityEngine;
using Entity;

public class UpgradeManager : MonoBehaviour {
    /// <summary>
    /// Attribute keys read from a Definition's AttributeMap and from ObjectLevelDefinition
    /// attributes.
    /// </summary>
    private const string KEY_BUY_UNIT = "buyUnit";
    private const string KEY_UPGRADE_PRICE = "upgradePrice";
    private const string KEY_UNLOCK_LEVEL = "unlockLevel";
    private const string KEY_UNLOCK_PRICE = "unlockPrice";
    
    /// <summary>
    /// Cached profile. Upgrade, PurchaseItem and NextUnlockLevel refresh it from the manager, while
    /// IsLocked, AutoUnlock and Purchase use whatever it last held.
    /// </summary>
    private UserProfileManager userProfileMgr;
    private UserProfile userProfile;

    /// <summary>
    /// Needs Manager.UserProfileManager to exist already when this component wakes.
    /// </summary>
    public void Awake() {
        userProfileMgr = Manager.UserProfileManager;
        userProfile = userProfileMgr.GetSelectedProfile();
    }

    /// <summary>
    /// Returns true only when the level advanced and the price was taken. Null config, max level,
    /// progress lock and too little currency each log a message and return false without changing
    /// anything.
    /// </summary>
    public bool Upgrade(PurchaseType purType, Configuration config, string key) {
        if (config == null) {
            Debug.Log("Config can not be null");
            return false;
        }

        userProfile = userProfileMgr.GetSelectedProfile();

        Definition def = config.GetDefinitionByInternalKey(key);
        ObjectLevelDefinition currLevel = userProfile.GetCurrectLevel(config, key);
        // LevelNum "-1" means the player does not own the object yet; it parses to -1 and is
        // treated as a first unlock below.
        int levelInt = int.Parse(currLevel.LevelNum);

        // The object is maxed when the level reaches the length of LevelArray, or when an owned
        // level's upgrade price reads "Max". For example, with five levels and a current level of
        // 5, 5 <= 5 stops the upgrade. For "-1" the short-circuit skips reading the upgrade price.
        if(def.LevelArray.Count <= levelInt || (currLevel.LevelNum != "-1" && currLevel.GetAttributeValue(KEY_UPGRADE_PRICE).Equals("Max"))) {
            Debug.Log("reach max level");
            return false;
        }

        // Default as next level
        string buyUnit = def.AttributeMap[KEY_BUY_UNIT] == null ? "0" : def.AttributeMap[KEY_BUY_UNIT].ToString();
        // Unlock price for a first purchase. A missing attribute makes it free (0), and a missing
        // buy unit defaults to "0".
        int price = def.AttributeMap[KEY_UNLOCK_PRICE] == null ? 0 : int.Parse(def.AttributeMap[KEY_UNLOCK_PRICE].ToString());

        // this is an upgrade, use upgrade price
        if (levelInt != -1) {
            // Owned objects use the current level's buy unit and upgrade price, which is the cost
            // of reaching the next level.
            buyUnit = currLevel.GetAttributeValue(KEY_BUY_UNIT);
            price = int.Parse(currLevel.GetAttributeValue(KEY_UPGRADE_PRICE)); 
        }

        if (IsLocked(purType, def)) {
            Debug.Log("level locked");
            return false;
        }

        // Enum.Parse accepts the member name or its number. Value 0 is paid in coins and any other
        // value in gems.
        BuyUnit bu = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), buyUnit);

        int currTotal = (int)bu == 0 ? userProfile.Coins : userProfile.Gems;

        if (currTotal >= price) {
            // For example, -1 becomes 1 (the first unlock) and 3 becomes 4. The definition of that
            // target level is what gets stored.
            levelInt = levelInt == -1 ? 1 : levelInt + 1;
            ObjectLevelDefinition def2 = config.GetSpecificLevel(key, levelInt);

            if (purType == PurchaseType.Hero) {
                // Heroes store only the level number, while the other types store the whole level
                // definition under their key.
                userProfile.HeroLevel = levelInt;
            } else if (purType == PurchaseType.AutoHero) {
                userProfile.AllAutoHeroLevel[key] = def2;
            } else if (purType == PurchaseType.Unit) {
                userProfile.AllArmyLevel[key] = def2;
            } else if (purType == PurchaseType.SpecialSkill) {
                userProfile.SPLevel[key] = def2;
            } else if (purType == PurchaseType.Support) {
                userProfile.AllSupportLevel[key] = def2;
                // Every support purchase recomputes MP level, special-skill slot limit and summon
                // limit from three fixed support entries. Those keys must be present in
                // AllSupportLevel.
                userProfile.MPLevel = int.Parse(userProfile.AllSupportLevel["mpGeneratorLevel"].LevelNum);
                userProfile.SpSlotLimit = int.Parse(userProfile.AllSupportLevel["SPSlotLimit"].GetAttributeValue("size"));
                userProfile.SummonLimit = int.Parse(userProfile.AllSupportLevel["summonSlotLimit"].GetAttributeValue("size"));
            }

            // Currency is taken only after the profile has been updated, and always at the price
            // chosen above.
            Purchase(bu, price);

            // Stores the new level under "<selected hero>_<key>".
            userProfileMgr.AddKeyPairConfig(userProfileMgr.GetSelectedHero() + "_" + key, levelInt.ToString());
            return true;
        } else {
            Debug.Log("not enough " + bu);
            return false;
        }

    }

    public bool PurchaseItem(string key) {
        return PurchaseItem(key, 1);
    }

    /// <summary>
    /// Items are gated only by their unlockLevel attribute, not by IsLocked. The cost is
    /// upgradePrice times amount; for example, a price of 50 and an amount of 3 needs 150.
    /// </summary>
    public bool PurchaseItem(string key, int amount) {
        userProfile = userProfileMgr.GetSelectedProfile();

        Definition def = Manager.ItemConfig.GetDefinitionByInternalKey(key);

        object obj = def.AttributeMap[KEY_UNLOCK_LEVEL];
        int levelInt = obj == null ? 0 : int.Parse(obj.ToString());

        int world = userProfile.GetLastDungeon();
        int stage = userProfile.GetLastStage(world);
        // The current progress level is the stage level of the last stage played in the last
        // dungeon played.
        int currLevel = Manager.DungeonConfig.GetStageLevel(world, stage);

        if (levelInt > currLevel) {
            Debug.Log("level locked");
            return false;
        }
        
        obj = def.AttributeMap[KEY_BUY_UNIT];
        string buyUnit = obj == null ? "0" : obj.ToString();

        BuyUnit bu = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), buyUnit);

        obj = def.AttributeMap[KEY_UPGRADE_PRICE];
        int price = obj == null ? 0 : int.Parse(obj.ToString());

        int currTotal = (int)bu == 0 ? userProfile.Coins : userProfile.Gems;

        if (currTotal >= price * amount) {
            Purchase(bu, price * amount);

            string countKey = userProfileMgr.GetSelectedHero() + "_" + key + "_ItemQty";
            // The stored quantity must already be an integer string for int.Parse to succeed.
            int previous = int.Parse(userProfileMgr.GetKeyPairConfig(countKey));
            previous += amount;
            userProfileMgr.AddKeyPairConfig(countKey, previous.ToString());

            obj = def.AttributeMap["itemType"];
            string itemType = obj == null ? "0" : obj.ToString();

            // itemType decides which in-memory counter grows. Both dictionaries must already
            // contain the key, because += reads the existing entry first.
            ItemType it = (ItemType)System.Enum.Parse(typeof(ItemType), itemType);

            if (it == ItemType.BeforeGame) {
                userProfile.BeforeGameItemQty[key] += amount;
            } else {
                userProfile.InGameItemQty[key] += amount;
            }

            // The event carries the new stored quantity, not the amount bought, and its name
            // includes the current game mode.
            Dictionary<string, string> map = new Dictionary<string, string>();
            map.Add("ID", key);
            map.Add("Qty", previous.ToString());

            Muneris.Appevent.AppEvents.report ("[" + Manager.UserProfileManager.GetSelectedProfile().GameMode + "] Purchase " + PurchaseType.Item)
                .setParameters(map)
                .execute();

            return true;
        } else {
            Debug.Log("not enough " + bu + ", require " + price * amount);
            return false;
        }
    }

    // return current coin / gem
    public int Purchase(BuyUnit buyUnit, int amount) {
        // A negative amount adds currency; for example, -10 gives 10 gems. Any unit other than
        // Coins or Gems changes nothing and returns 0.
        int currTotal = 0;

        if (buyUnit == BuyUnit.Coins) {
            userProfile.Coins -= amount;
            userProfileMgr.AddKeyPairConfig(userProfileMgr.GetSelectedHero() + "_CoinTotal", userProfile.Coins.ToString());
            currTotal = userProfile.Coins;
        } else if (buyUnit == BuyUnit.Gems) {
            userProfile.Gems -= amount;
            userProfileMgr.AddKeyPairConfig("GemTotal", userProfile.Gems.ToString());
            currTotal = userProfile.Gems;
        }

        return currTotal;
    }

    /// <summary>
    /// Locked when the next unlock level is above the stage level the player has reached.
    /// </summary>
    public bool IsLocked(PurchaseType purType, Definition def) {
        int world = userProfile.GetLastDungeon();
        int stage = userProfile.GetLastStage(world);
        int currLevel = Manager.DungeonConfig.GetStageLevel(world, stage);

        return NextUnlockLevel(purType, def) > currLevel;
    }

    /// <summary>
    /// Finds the progress level needed for the next step. For Hero it reads entry HeroLevel-1,
    /// since HeroLevel starts at 1. For Base it uses the current level from the environment unit
    /// config. Item returns its own unlockLevel directly. An unowned AutoHero reads "unlock"+key
    /// from the selected hero's army definition, or 0 if that is absent. Other unowned objects use
    /// the definition's unlockLevel, and owned ones use the current level's unlockLevel, defaulting
    /// to 0.
    /// </summary>
    public int NextUnlockLevel(PurchaseType purType, Definition def) {
        string unlockLevel = "0";

        Dictionary<string, ObjectLevelDefinition> allObject = new Dictionary<string, ObjectLevelDefinition>();

        userProfile = userProfileMgr.GetSelectedProfile();
        if (purType == PurchaseType.Hero) {
            allObject.Add(def.Key, (ObjectLevelDefinition)def.LevelArray[userProfile.HeroLevel - 1]);
        } else if (purType == PurchaseType.Base) {
            allObject.Add(def.Key, userProfile.GetCurrectLevel(Manager.EnvUnitConfig, def.Key));
        } else if (purType == PurchaseType.AutoHero) {
            // Replaces the local map with the profile's own dictionary, which is then only read.
            allObject = userProfile.AllAutoHeroLevel;

            if (allObject[def.Key].LevelNum.Equals("-1")) {
                string selectedHero = Manager.UserProfileManager.GetSelectedHero();

                Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(selectedHero);

                string unlockValue = heroDef.GetAttributeValue("unlock" + def.Key);
                if (unlockValue != null) {
                    return int.Parse(unlockValue);
                }

                return 0;
            }
        } else if (purType == PurchaseType.Unit) {
            allObject = userProfile.AllArmyLevel;
        } else if (purType == PurchaseType.SpecialSkill) {
            allObject = userProfile.SPLevel;
        } else if (purType == PurchaseType.Support) {
            allObject = userProfile.AllSupportLevel;
        } else if (purType == PurchaseType.Item) {
            return int.Parse(def.GetAttributeValue(KEY_UNLOCK_LEVEL));
        }

        if (allObject[def.Key].LevelNum.Equals("-1")) {
            unlockLevel = def.GetAttributeValue(KEY_UNLOCK_LEVEL) == null ? "0" : def.GetAttributeValue(KEY_UNLOCK_LEVEL);
        } else {
            unlockLevel = allObject[def.Key].GetAttributeValue(KEY_UNLOCK_LEVEL) == null ? "0" : allObject[def.Key].GetAttributeValue(KEY_UNLOCK_LEVEL);
        }
        
        return int.Parse(unlockLevel);
    }

    /// <summary>
    /// Grants an object for free when the reached stage level is exactly its unlock level, it is
    /// not yet owned, and its unlock price is missing or "0". It goes through Upgrade, so a price
    /// of 0 passes the currency check. Items never auto-unlock.
    /// </summary>
    public bool AutoUnlock(PurchaseType purType, Configuration config, Definition def) {
        if (purType == PurchaseType.Item) {
            return false;
        }
        int world = userProfile.GetLastDungeon();
        int stage = userProfile.GetLastStage(world);
        int currLevel = Manager.DungeonConfig.GetStageLevel(world, stage);

        // Exact equality means only the matching stage triggers the unlock; reaching a later stage
        // does not.
        if (NextUnlockLevel(purType, def) != currLevel) {
            return false;
        }

        // A level of -1 or 0 counts as not owned.
        if (int.Parse(userProfile.GetCurrectLevel(config, def.Key).LevelNum) > 0) {
            return false;
        }

        if(def.AttributeMap[KEY_UNLOCK_PRICE] == null) {
            return Upgrade(purType, config, def.Key);
        } else if(def.GetAttributeValue(KEY_UNLOCK_PRICE) == "0") {
            return Upgrade(purType, config, def.Key);
        }

        return false;
    }
}
