/*
 * One hero's progress, read from the key-pair config that UserProfileManager keeps in PlayerPrefs:
 * "<hero>_<object key>" holds an object's level ("<hero>_<hero>" the hero's own),
 * "<hero>_CoinTotal" the hero's coins, "GemTotal" the gems that all heroes share,
 * "<hero>_<item>_ItemQty" an item's count, "<hero>_LastDungeon" and "<hero>_LastStage_<dungeon>"
 * how far the hero has got (Advance moves it on past a stage won for the first time; replaying a
 * stage got past is a replay). SaveUserProfile writes the coins, item counts and picks back.
 * RestoreDefault writes the starting values; ReloadUserProfile reads
 * them again; SwitchHero makes the profile another hero's. GameMode, CurrentDungeon and
 * CurrentStage only describe the game about to be played.
 */
using System.Collections.Generic;
using Entity;

public class UserProfile {
    private UserProfileManager manager;
    private string heroKey;

    public GamePlayMode GameMode;
    public int CurrentDungeon = 1;
    public int CurrentStage = 1;

    public int HeroLevel;
    public int Coins;
    public int MPLevel;
    public int SpSlotLimit;
    public int SummonLimit;

    public Dictionary<string, ObjectLevelDefinition> AllAutoHeroLevel = new Dictionary<string, ObjectLevelDefinition>();
    public Dictionary<string, ObjectLevelDefinition> AllArmyLevel = new Dictionary<string, ObjectLevelDefinition>();
    public Dictionary<string, ObjectLevelDefinition> SPLevel = new Dictionary<string, ObjectLevelDefinition>();
    public Dictionary<string, ObjectLevelDefinition> AllSupportLevel = new Dictionary<string, ObjectLevelDefinition>();
    public Dictionary<string, int> BeforeGameItemQty = new Dictionary<string, int>();
    public Dictionary<string, int> InGameItemQty = new Dictionary<string, int>();

    /// <summary>
    /// The picks of the selection screen: allies, skills, the before-game item, and per mode
    /// (1: versus) the in-game item row, which starts with the shared items. IngameHeroKey is
    /// the hero who plays the coming stage.
    /// </summary>
    public List<string> SelectedArmy;
    public List<string> SelectedSP;
    public List<string> ActivatedItem;
    public List<string>[] SlotItemKey;
    public string IngameHeroKey;

    public UserProfile(UserProfileManager manager, string heroKey) {
        this.manager = manager;
        this.heroKey = heroKey;
        ReloadUserProfile();
    }

    /// <summary>
    /// Shared by all heroes, so it is read from and written to the saved total.
    /// </summary>
    public int Gems {
        get { return ReadInt("GemTotal", 0); }
        set { manager.AddKeyPairConfig("GemTotal", value.ToString()); }
    }

    public string HeroKey {
        get { return heroKey; }
    }

    /// <summary>
    /// The battle files' name for SelectedArmy.
    /// </summary>
    public List<string> SelectedSummonArmy {
        get { return SelectedArmy; }
    }

    /// <summary>
    /// The last stage reached in each dungeon reached, by dungeon number.
    /// </summary>
    public Dictionary<string, int> LevelProgress {
        get {
            Dictionary<string, int> progress = new Dictionary<string, int>();
            for (int dungeon = 1; dungeon <= GetLastDungeon(); dungeon++) {
                progress[dungeon.ToString()] = GetLastStage(dungeon);
            }
            return progress;
        }
    }

    public bool IsReplay() {
        return CurrentDungeon < GetLastDungeon() || CurrentStage < GetLastStage(CurrentDungeon);
    }

    /// <summary>
    /// After a first win of the current stage: opens its dungeon's next stage, or after the last
    /// one the next dungeon's first.
    /// </summary>
    public void Advance() {
        if (IsReplay()) {
            return;
        }
        Definition dungeon = Manager.LevelConfig.GetDefinitionByInternalKey(CurrentDungeon.ToString());
        if (dungeon != null && CurrentStage < dungeon.LevelArray.Count) {
            manager.AddKeyPairConfig(heroKey + "_LastStage_" + CurrentDungeon, (CurrentStage + 1).ToString());
        } else if (Manager.LevelConfig.GetDefinitionByInternalKey((CurrentDungeon + 1).ToString()) != null) {
            manager.AddKeyPairConfig(heroKey + "_LastDungeon", (CurrentDungeon + 1).ToString());
            manager.AddKeyPairConfig(heroKey + "_LastStage_" + (CurrentDungeon + 1), "1");
        }
    }

    public void SaveUserProfile() {
        SaveCoinsGem();
        SaveBeforeGameItemQty();
        SaveInGameQty();
        SaveSelectedArmy();
        SaveSelectedSP();
        SaveUsedItem();
        SaveSlotItemKey();
    }

    /// <summary>
    /// The gems are saved as they change.
    /// </summary>
    public void SaveCoinsGem() {
        manager.AddKeyPairConfig(heroKey + "_CoinTotal", Coins.ToString());
    }

    public void SaveInGameQty() {
        foreach (KeyValuePair<string, int> item in InGameItemQty) {
            manager.AddKeyPairConfig(heroKey + "_" + item.Key + "_ItemQty", item.Value.ToString());
        }
    }

    /// <summary>
    /// Makes this profile the given hero's, read from the saved data.
    /// </summary>
    public void SwitchHero(string heroKey) {
        this.heroKey = heroKey;
        ReloadUserProfile();
    }

    /// <summary>
    /// Writes the starting values: hero level 1, the game's starting coins, each object at its
    /// table's defaultLevel (-1, not owned, when it has none), no items, no picks and no progress
    /// past stage 1. Levels not saved yet read as these values too.
    /// </summary>
    public void RestoreDefault() {
        manager.AddKeyPairConfig(heroKey + "_" + heroKey, "1");
        manager.AddKeyPairConfig(heroKey + "_CoinTotal", Manager.GameConfig.GetDefinitionByInternalKey("Default").GetAttributeValue("startCoins"));
        foreach (Configuration config in LevelConfigs()) {
            foreach (Definition def in config.Definitions) {
                if (def.GetAttributeValue("type") != "Hero") {
                    manager.AddKeyPairConfig(heroKey + "_" + def.Key, DefaultLevel(def));
                }
            }
        }
        foreach (Definition def in Manager.ItemConfig.Definitions) {
            manager.AddKeyPairConfig(heroKey + "_" + def.Key + "_ItemQty", "0");
        }
        manager.AddKeyPairConfig(heroKey + "_LastDungeon", "1");
        manager.AddKeyPairConfig(heroKey + "_LastStage_1", "1");
        foreach (string name in new string[] { "SelectedArmy", "SelectedSP", "UsedItem", "SlotItemKey0", "SlotItemKey1" }) {
            manager.AddKeyPairConfig(heroKey + "_" + name, string.Empty);
        }
        ReloadUserProfile();
    }

    public void ReloadUserProfile() {
        HeroLevel = ReadInt(heroKey + "_" + heroKey, 1);
        Coins = ReadInt(heroKey + "_CoinTotal", 0);
        foreach (Configuration config in LevelConfigs()) {
            foreach (Definition def in config.Definitions) {
                string type = def.GetAttributeValue("type");
                if (type == "Hero") {
                    continue;
                }
                ObjectLevelDefinition level = config.GetSpecificLevel(def.Key, ReadInt(heroKey + "_" + def.Key, int.Parse(DefaultLevel(def))));
                if (type == "AutoHero") {
                    AllAutoHeroLevel[def.Key] = level;
                } else if (type == "Unit") {
                    AllArmyLevel[def.Key] = level;
                } else if (config is SpecialAttackConfiguration) {
                    SPLevel[def.Key] = level;
                } else {
                    AllSupportLevel[def.Key] = level;
                }
            }
        }
        MPLevel = int.Parse(AllSupportLevel["mpGeneratorLevel"].LevelNum);
        SpSlotLimit = int.Parse(AllSupportLevel["SPSlotLimit"].GetAttributeValue("size"));
        SummonLimit = int.Parse(AllSupportLevel["summonSlotLimit"].GetAttributeValue("size"));
        foreach (Definition def in Manager.ItemConfig.Definitions) {
            int qty = ReadInt(heroKey + "_" + def.Key + "_ItemQty", 0);
            ItemType it = (ItemType)System.Enum.Parse(typeof(ItemType), def.GetAttributeValue("itemType") ?? "0");
            if (it == ItemType.BeforeGame) {
                BeforeGameItemQty[def.Key] = qty;
            } else {
                InGameItemQty[def.Key] = qty;
            }
        }
        SelectedArmy = ReadList("SelectedArmy", "");
        SelectedSP = ReadList("SelectedSP", "");
        ActivatedItem = ReadList("UsedItem", "");
        string sharedItems = string.Join(",", System.Array.ConvertAll(Manager.ItemConfig.GetSharedInGameItemList(), item => item.Key));
        SlotItemKey = new List<string>[] { ReadList("SlotItemKey0", sharedItems), ReadList("SlotItemKey1", sharedItems) };
        IngameHeroKey = heroKey;
    }

    /// <summary>
    /// The current level of an object of the given table: the hero's own level for the hero,
    /// otherwise the level held in the map of that object's kind.
    /// </summary>
    public ObjectLevelDefinition GetCurrectLevel(Configuration config, string key) {
        if (key == heroKey) {
            return config.GetSpecificLevel(key, HeroLevel);
        }
        foreach (Dictionary<string, ObjectLevelDefinition> levels in new Dictionary<string, ObjectLevelDefinition>[] { AllAutoHeroLevel, AllArmyLevel, SPLevel, AllSupportLevel }) {
            if (levels.ContainsKey(key)) {
                return levels[key];
            }
        }
        return config.GetSpecificLevel(key, -1);
    }

    public void SaveBeforeGameItemQty() {
        foreach (KeyValuePair<string, int> item in BeforeGameItemQty) {
            manager.AddKeyPairConfig(heroKey + "_" + item.Key + "_ItemQty", item.Value.ToString());
        }
    }

    /// <summary>
    /// A dungeon is open once the hero has got to it.
    /// </summary>
    public bool IsDungeonUnlocked(int dungeon) {
        return dungeon <= GetLastDungeon();
    }

    public int GetLastDungeon() {
        return ReadInt(heroKey + "_LastDungeon", 1);
    }

    public int GetLastStage(int dungeon) {
        return ReadInt(heroKey + "_LastStage_" + dungeon, 1);
    }

    public void SaveSelectedArmy() {
        SaveList("SelectedArmy", SelectedArmy);
    }

    public void SaveSelectedSP() {
        SaveList("SelectedSP", SelectedSP);
    }

    public void SaveUsedItem() {
        SaveList("UsedItem", ActivatedItem);
    }

    public void SaveSlotItemKey() {
        for (int i = 0; i < SlotItemKey.Length; i++) {
            SaveList("SlotItemKey" + i, SlotItemKey[i]);
        }
    }

    /// <summary>
    /// A list is saved as "<hero>_<name>", its keys joined by commas; an empty one reads as the
    /// default.
    /// </summary>
    private List<string> ReadList(string name, string defaultValue) {
        string value = manager.GetKeyPairConfig(heroKey + "_" + name);
        if (string.IsNullOrEmpty(value)) {
            value = defaultValue;
        }
        return new List<string>(value.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries));
    }

    private void SaveList(string name, List<string> keys) {
        manager.AddKeyPairConfig(heroKey + "_" + name, string.Join(",", keys.ToArray()));
    }

    private Configuration[] LevelConfigs() {
        return new Configuration[] { Manager.ArmyUnitConfig, Manager.SpConfig, Manager.EnvUnitConfig };
    }

    private static string DefaultLevel(Definition def) {
        return def.GetAttributeValue("defaultLevel") ?? "-1";
    }

    private int ReadInt(string key, int defaultValue) {
        string value = manager.GetKeyPairConfig(key);
        return string.IsNullOrEmpty(value) ? defaultValue : int.Parse(value);
    }
}
