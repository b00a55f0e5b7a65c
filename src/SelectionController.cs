/*
 * Drives a three-step pick screen: allies, then skills, then items (a separate item tab in versus
 * modes), each shown as a row of slots filled from a table of cells. Every tab switch follows the
 * same order: save the current slots to the profile, change currentTab, rebuild the slots from the
 * profile, rebuild the table from the profile's owned entries, then lock the cells already sitting
 * in slots. Slots and cells stay in step through emptySlotCount. A full row locks the whole table,
 * and freeing a slot unlocks the cells not already picked. Tabs whose stage preset is Config or
 * RandomSelect are shown fully locked and are never saved back.
 */
using System;
using System.Collections.Generic;
using AlvaVo.LegacyMethods;
using AlvaVo.LocalizationWorkaround;
using UnityEngine;

public class SelectionController : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the versus countdown. It is both the tween's start value and its
    /// duration, so the value falls by one per second.
    /// </summary>
    private const float COUNT_DOWN_LIMIT = 10f;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel stageLabel;

    [SerializeField]
    private UILabel countDownMessage;

    [SerializeField]
    private SlotController slotController;

    [SerializeField]
    private Transform scrollPanel;

    [SerializeField]
    private Transform slidePanel;

    [SerializeField]
    private SelectTableController scrollTableController;

    [SerializeField]
    private SelectTableController slideTableController;

    /// <summary>
    /// The table in use. For PVE stages Start points it at the slide or scroll table; in other
    /// modes it keeps its serialized value.
    /// </summary>
    [SerializeField]
    private SelectTableController tableController;

    [SerializeField]
    private UIButtonEventDispatcher backButtonDispatcher;

    [SerializeField]
    private UIButtonEventDispatcher nextButtonDispatcher;

    [SerializeField]
    private InfoPanel infoPanel;

    /// <summary>
    /// Current step of the pick flow. The title key is built from the enum name, so Skill gives
    /// txt_SelectSkill.
    /// </summary>
    public SelectionTab currentTab = SelectionTab.Ally;
    private UserProfile currentProfile;
    private LevelDefinition stageDef;

    private static int[] titleLabelSizes = new int[] { 50, 40, 40, 40, 40, 40, 40 };
    private static int[] stageLabelSizes = new int[] { 60, 40, 40, 40, 40, 50, 50 };

    // Use this for initialization
    private void Start()
    {
        this.currentProfile = Manager.UserProfileManager.GetSelectedProfile();

        this.titleLabel.text = Localization.instance.Get("txt_Select" + Enum.GetName(typeof(SelectionTab), currentTab));
        titleLabel.font = LocalizationUtil.GetFontTextrure(Localization.instance, titleLabel.font);
        LocalizationUtil.AdjustLangStyle(titleLabel, titleLabelSizes);

        var stage = Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
        stageDef = Manager.LevelConfig.GetLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
        
        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
        {

            // Dungeon -10 stages use the slide table and show the level's own localized name
            // instead of a stage number.
            if (currentProfile.CurrentDungeon == -10)
            {
                tableController = slideTableController;
                slideTableController.CalculateTableWidth();
                slidePanel.gameObject.SetActiveRecursivelyLegacy(true);
                scrollPanel.gameObject.SetActiveRecursivelyLegacy(false);
                stageLabel.text = Localization.instance.Get(stageDef.LevelSetting["name"]);
            }
            else
            {
                tableController = scrollTableController;
                slidePanel.gameObject.SetActiveRecursivelyLegacy(false);
                scrollPanel.gameObject.SetActiveRecursivelyLegacy(true);
                stageLabel.text = Localization.instance.Get("txt_StageNum") + " " + stage;
            }
            stageLabel.font = LocalizationUtil.GetFontTextrure(Localization.instance, stageLabel.font);
            LocalizationUtil.AdjustLangStyle(stageLabel, stageLabelSizes);
        }
        else
        {
            stageLabel.enabled = false;
        }


        if (this.backButtonDispatcher != null)
        {
            this.backButtonDispatcher.ClickHandler += this.HandleBackButtonClick;
        }
        if (this.nextButtonDispatcher != null)
        {
            this.nextButtonDispatcher.ClickHandler += this.HandleNextButtonClick;
        }

        // Slots must be built before the table, and both before LockAllSelectedCell, which looks
        // up each filled slot's definition among the table cells.
        this.ReloadSlot();
        this.ReloadTable();
        this.LockAllSelectedCell();

        // A row with no free slot leaves nothing to pick, so every cell is locked. A locked tab,
        // whose limit equals its preset count, is one such case.
        if (slotController.emptySlotCount == 0)
        {
            this.tableController.LockAllCells();
            Debug.Log("emptySlotCount:" + slotController.emptySlotCount);
        }

        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP)
        {
            // The countdown only starts once the client has joined a room holding exactly two
            // players and the profile has enough PVP points. Otherwise the player advances by
            // hand.
            if (Manager.PhotonNetworkManager.State == ExitGames.Client.Photon.LoadBalancing.ClientState.Joined && Manager.PhotonNetworkManager.CurrentRoom.Players.Count == 2 && Manager.UserProfileManager.EnoughPvpPoint())
            {
                // iTween animates 10 down to 0 linearly over 10 seconds and calls UpdateCountDown
                // and CompleteCountDown on this object by name, so those method names must stay as
                // they are.
                iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
                            {
                                "from", COUNT_DOWN_LIMIT,
                                "to", 0,
                                "time", COUNT_DOWN_LIMIT,
                                "easetype", iTween.EaseType.linear,
                                "onupdate", "UpdateCountDown",
                                "oncomplete", "CompleteCountDown"
                            }));
            }
        }
    }

    private void Update()
    {
        // Escape closes the topmost popup if one is open, and only otherwise acts as the back
        // button, which also saves the current tab.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PopupManager popupManager = Manager.PopupManager;
            if (popupManager.IsShowing)
            {
                popupManager.HideLastPopup();
            }
            else
            {
                HandleBackButtonClick(null);
            }
        }
    }


    /// <summary>
    /// True when the stage preset for the key is Config or RandomSelect. A key absent from
    /// PresetType counts as unlocked.
    /// </summary>
    private bool IsLockedTab(string presetKey)
    {
        Preset p;
        if (stageDef.PresetType.TryGetValue(presetKey, out p))
        {
            if (p == Preset.Config || p == Preset.RandomSelect)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Marks the table cell matching each filled slot as held in a slot and locks it, so the same
    /// entry cannot be picked twice. Empty slots (null Def) are skipped.
    /// </summary>
    private void LockAllSelectedCell()
    {
        foreach (var slot in slotController.slotList)
        {
            if (slot.Def != null)
            {
                var cell = tableController.FindCellWithDef(slot.Def);
                cell.selectInSlot = true;
                cell.LockCell(true);
            }
            
        }
    }

    private void ReloadTable()
    {
        var cellDefinitionList = new List<Definition>();
        bool lockAllCell = false;
        // Only the army and skill presets are checked, so the item tabs are never locked by a
        // preset.
        switch (this.currentTab)
        {
            case SelectionTab.Ally:
                cellDefinitionList = this.getAllyCellDefinitionList();
                if (IsLockedTab("army"))
                {
                    lockAllCell = true;
                }
                break;
            case SelectionTab.Skill:
                cellDefinitionList = this.getSkillCellDefinitionList();
                if (IsLockedTab("skill"))
                {
                    lockAllCell = true;
                }
                break;
            case SelectionTab.Item:
            case SelectionTab.PVPItem:
                cellDefinitionList = this.getItemCellDefinitionList();
                break;
        }
        this.tableController.AddCells(this.currentTab, cellDefinitionList, HandlerCellClicked);

        // Called with the computed flag on every reload, not only when locking.
        this.slotController.LockAllCells(lockAllCell);
        if (lockAllCell)
        {
            this.tableController.LockAllCells();
        }
    }

    /// <summary>
    /// Builds the slot row for currentTab from the profile's saved picks. A locked tab gets exactly
    /// as many slots as it has preset picks, so none stay free. An open tab uses the profile's own
    /// limit (SummonLimit or SpSlotLimit), the PVE item tab always gets one slot and the versus
    /// item tab four.
    /// </summary>
    private void ReloadSlot()
    {
        var slotDefinitionList = new List<Definition>();
        var selectedKeyList = new List<string>();
        int slotLimit = 1;
        Configuration cellConfig = Manager.ArmyUnitConfig;

        switch (this.currentTab)
        {
            case SelectionTab.Ally:
                cellConfig = Manager.ArmyUnitConfig;
                selectedKeyList = this.currentProfile.SelectedArmy;
                if (IsLockedTab("army"))
                {
                    slotLimit = this.currentProfile.SelectedArmy.Count;
                }
                else
                {
                    slotLimit = this.currentProfile.SummonLimit;
                }
                break;
            case SelectionTab.Skill:
                cellConfig = Manager.SpConfig;
                selectedKeyList = this.currentProfile.SelectedSP;
                if (IsLockedTab("skill"))
                {
                    slotLimit = this.currentProfile.SelectedSP.Count;
                }
                else
                {
                    slotLimit = this.currentProfile.SpSlotLimit;
                }
                break;
            case SelectionTab.PVPItem:
                cellConfig = Manager.ItemConfig;
                var pvpKeyList = this.currentProfile.SlotItemKey[1];
                // The saved versus list starts with the shared in-game item keys written by
                // SaveSlotToProfile. The first four entries are skipped and the rest are the
                // player's picks. GetRange throws if the list holds fewer than four entries.
                selectedKeyList = pvpKeyList.GetRange(4, pvpKeyList.Count - 4);
                slotLimit = 4;
                break;
            case SelectionTab.Item:
                cellConfig = Manager.ItemConfig;
                selectedKeyList = this.currentProfile.ActivatedItem;
                slotLimit = 1;
                break;
        }
        slotDefinitionList = getSlotDefinitionList(cellConfig, selectedKeyList, slotLimit);

        this.slotController.AddSlots(slotDefinitionList, new Slot.ClickSlotHandler(this.HandlerSlotClicked));
    }

    /// <summary>
    /// Returns exactly slotLimit entries: the picks in saved order, then null for each empty slot.
    /// With limit 3 and keys [a, b] it gives [def a, def b, null]. With keys [a, b, c, d] and limit
    /// 2 the last two are dropped.
    /// </summary>
    private List<Definition> getSlotDefinitionList(Configuration config, List<string> selectedKeys, int slotLimit)
    {
        var definitionList = new List<Definition>();
        for (int i = 0; i < slotLimit; i++)
        {
            if (i > selectedKeys.Count - 1)
            {
                definitionList.Add(null);
            }
            else
            {
                definitionList.Add(config.GetDefinitionByInternalKey(selectedKeys[i]));
            }
        }
        return definitionList;
    }

    /// <summary>
    /// Lists the summonable allies in the profile, with each definition's AttributeMap overwritten
    /// by the profile's levelled values so the cells and the info panel show current stats.
    /// </summary>
    private List<Definition> getAllyCellDefinitionList()
    {
        var allDefinitionList = new List<Definition>();
        // The loop runs over a copy of AllArmyLevel, not over the profile's own dictionary.
        Dictionary<string, ObjectLevelDefinition> allyLevelDictionary = new Dictionary<string, ObjectLevelDefinition>(this.currentProfile.AllArmyLevel);

        var config = Manager.ArmyUnitConfig;
        foreach (KeyValuePair<string, ObjectLevelDefinition> ally in allyLevelDictionary)
        {
            // Skips entries with level "-1", keys that are not unit keys, and units whose unitType
            // is not SummonUnit.
            if (ally.Value.LevelNum != "-1" && Manager.ArmyUnitConfig.IsUnitKey(ally.Key))
            {
                var definition = config.GetDefinitionByInternalKey(ally.Key);
                string unitType = (string)(definition.AttributeMap["unitType"]);
                if(unitType != "SummonUnit")
                {
                    continue;
                }

                var value = string.Empty;
                // Only one damage-type stat is written, and the first match wins: the attribute
                // named by upgradeAttribute, else attackDamage, else rangeAtkDamage, else
                // rangeHeal. A missing map value is added and an existing one is replaced.
                if (definition.AttributeMap["upgradeAttribute"] != null && ally.Value.GetAttributeValue((string) definition.AttributeMap["upgradeAttribute"]) != null)
                {
                    Debug.Log("getAllyCellDefinitionList:" + definition.AttributeMap["upgradeAttribute"] + " " + ally.Value.GetAttributeValue((string)definition.AttributeMap["upgradeAttribute"]));
                    value = ally.Value.GetAttributeValue((string) definition.AttributeMap["upgradeAttribute"]);

                    if (definition.AttributeMap[(string) definition.AttributeMap["upgradeAttribute"]] == null)
                    {
                        definition.AttributeMap.Add((string) definition.AttributeMap["upgradeAttribute"], value);
                    }
                    else
                    {
                        definition.AttributeMap[(string) definition.AttributeMap["upgradeAttribute"]] = value;
                    }
                }
                else if(ally.Value.GetAttributeValue("attackDamage") != null)
                {
                    value = ally.Value.GetAttributeValue("attackDamage");
                    if (definition.AttributeMap["attackDamage"] == null)
                    {
                        definition.AttributeMap.Add("attackDamage", value);
                    }
                    else
                    {
                        definition.AttributeMap["attackDamage"] = value;
                    }
                }
                else if (ally.Value.GetAttributeValue("rangeAtkDamage") != null)
                {
                    value = ally.Value.GetAttributeValue("rangeAtkDamage");
                    if (definition.AttributeMap["rangeAtkDamage"] == null)
                    {
                        definition.AttributeMap.Add("rangeAtkDamage", value);
                    }
                    else
                    {
                        definition.AttributeMap["rangeAtkDamage"] = value;
                    }
                }
                else if (ally.Value.GetAttributeValue("rangeHeal") != null)
                {
                    value = ally.Value.GetAttributeValue("rangeHeal");
                    if (definition.AttributeMap["rangeHeal"] == null)
                    {
                        definition.AttributeMap.Add("rangeHeal", value);
                    }
                    else
                    {
                        definition.AttributeMap["rangeHeal"] = value;
                    }
                }


                // maxLife is copied whenever the profile has it, whichever damage stat was chosen
                // above.
                if (ally.Value.GetAttributeValue("maxLife") != null)
                {
                    value = ally.Value.GetAttributeValue("maxLife");
                    if (definition.AttributeMap["maxLife"] == null)
                    {
                        definition.AttributeMap.Add("maxLife", value);
                    }
                    else
                    {
                        definition.AttributeMap["maxLife"] = value;
                    }
                }

                allDefinitionList.Add(definition);
            }
        }
        return allDefinitionList;
    }


    /// <summary>
    /// Lists skills whose level is not "-1" and writes the profile's values into each definition.
    /// If the definition names an upgradeAttribute that the profile holds, that value is parsed and
    /// stored as is.
    /// </summary>
    private List<Definition> getSkillCellDefinitionList()
    {
        var allDefinitionList = new List<Definition>();
        var spLevelDictionary = new Dictionary<string, ObjectLevelDefinition>(this.currentProfile.SPLevel);
        var config = Manager.SpConfig;
        foreach (KeyValuePair<string, ObjectLevelDefinition> sp in spLevelDictionary)
        {
            if (sp.Value.LevelNum != "-1")
            {
                var definition = config.GetDefinitionByInternalKey(sp.Key);
                float lastValue = 0f;
                if (definition.AttributeMap["upgradeAttribute"] != null && sp.Value.GetAttributeValue((string)definition.AttributeMap["upgradeAttribute"]) != null)
                {
                    lastValue = float.Parse(sp.Value.GetAttributeValue((string)definition.AttributeMap["upgradeAttribute"]));
                    if (definition.AttributeMap[(string)definition.AttributeMap["upgradeAttribute"]] == null)
                    {
                        definition.AttributeMap.Add((string)definition.AttributeMap["upgradeAttribute"], lastValue.ToString());
                    }
                    else
                    {
                        definition.AttributeMap[(string)definition.AttributeMap["upgradeAttribute"]] = lastValue.ToString();
                    }
                }
                else
                {
                    // Otherwise each damage key present in the definition gets a running total:
                    // the profile's damage times the definition's hit count, added to the totals
                    // of earlier keys. Damages 10 and 5 with hit counts 2 and 3 store 20 under the
                    // first key and 35 under the second. float.Parse throws if a value is missing
                    // or not numeric.
                    for (int j = 0; j < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; j++)
                    {
                        if (definition.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[j]] != null)
                        {
                            lastValue += float.Parse(sp.Value.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[j])) * float.Parse(definition.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[j]));
                            if (definition.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[j]] == null)
                            {
                                definition.AttributeMap.Add(Manager.SpConfig.KEY_ATTACK_DAMAGE[j], lastValue.ToString());
                            }
                            else
                            {
                                definition.AttributeMap[Manager.SpConfig.KEY_ATTACK_DAMAGE[j]] = lastValue.ToString();
                            }
                        }
                    }
                }
                allDefinitionList.Add(definition);
            }
        }
        return allDefinitionList;
    }

    /// <summary>
    /// Builds item cells carrying a qty attribute. In PVE it counts before-game items flagged for
    /// PVE and takes one off for each item already activated, so an item held 3 times and activated
    /// once shows 2. In other modes it uses the PVP in-game list with the profile's InGameItemQty,
    /// which must hold every key on that list or the lookup throws.
    /// </summary>
    private List<Definition> getItemCellDefinitionList()
    {
        var allDefinitionList = new List<Definition>();
        ItemConfiguration config = Manager.ItemConfig;

        var ItemQty = new Dictionary<string, int>();
        if (GamePlayMode.PVE == this.currentProfile.GameMode)
        {
            AddBeforeGameToSelectableList(ItemQty,currentProfile.GameMode);
            foreach (string activatedItemID in this.currentProfile.ActivatedItem)
            {
                if (ItemQty.ContainsKey(activatedItemID))
                {
                    ItemQty[activatedItemID]--;
                }
            }
        }
        else
        {
            var inGameItemQty = new Dictionary<string,int>(this.currentProfile.InGameItemQty);
            var pvpItemList = config.GetPVPInGameItemList().ArrayToList();
            for (int i = 0; i < pvpItemList.Count; i++)
            {
                ItemQty.Add(pvpItemList[i].Key, inGameItemQty[pvpItemList[i].Key]);
            }
        }

        foreach (KeyValuePair<string, int> itemDef in ItemQty)
        {
            var definition = config.GetDefinitionByInternalKey(itemDef.Key);
            if (definition.AttributeMap["qty"] == null)
            {
                definition.AttributeMap.Add("qty", itemDef.Value);
            }
            else
            {
                definition.AttributeMap["qty"] = itemDef.Value;
            }

            allDefinitionList.Add(definition);
        }
        return allDefinitionList;
    }

    /// <summary>
    /// Adds each before-game item whose PVE or PVP attribute is "1", with the quantity stored in
    /// the profile. A duplicate key makes Dictionary.Add throw, and an item missing from
    /// BeforeGameItemQty makes the lookup throw.
    /// </summary>
    private void AddBeforeGameToSelectableList(Dictionary<string, int> selectableItem, GamePlayMode gameMode)
    {
        var gameFlag = gameMode == GamePlayMode.PVE?"PVE":"PVP";
        var beforeGameList = Manager.ItemConfig.BeforeItemList.ArrayToList();
        for (int i = 0; i < beforeGameList.Count; i++)
        {
            if ( (string)beforeGameList[i].AttributeMap[gameFlag] == "1")
            {
                selectableItem.Add(beforeGameList[i].Key, currentProfile.BeforeGameItemQty[beforeGameList[i].Key]);
            }
        }

    }


    /// <summary>
    /// Writes the current slot keys back to the profile for currentTab. Locked army and skill tabs
    /// are left untouched, so their preset picks are never overwritten.
    /// </summary>
    private void SaveSlotToProfile()
    {
        var selectedSlotList = this.slotController.GetSelectedSlotKeyList();
        switch (this.currentTab)
        {
            case SelectionTab.Ally:
                if (!IsLockedTab("army"))
                {
                    Debug.Log("SaveSlotToProfile:Ally");
                    this.currentProfile.SelectedArmy = selectedSlotList;
                    this.currentProfile.SaveSelectedArmy();
                }
                break;
            case SelectionTab.Skill:
                if (!IsLockedTab("skill"))
                {
                    Debug.Log("SaveSlotToProfile:Skill");
                    this.currentProfile.SelectedSP = selectedSlotList;
                    this.currentProfile.SaveSelectedSP();
                }
                break;
            case SelectionTab.Item:
                Debug.Log("SaveSlotToProfile:Item");
                this.currentProfile.ActivatedItem = selectedSlotList;
                this.currentProfile.SaveUsedItem();
                break;
            case SelectionTab.PVPItem:
                Debug.Log("SaveSlotToProfile:PVPItem");
                var pvpSeletedItem = new List<string>();

                // The shared in-game items go first, so ReloadSlot can skip them when it reads the
                // list back.
                var sharedItemInPVP = Manager.ItemConfig.GetSharedInGameItemList().ArrayToList();
                for (var i = 0; i < sharedItemInPVP.Count; i++)
                {
                    pvpSeletedItem.Add(sharedItemInPVP[i].Key);
                }
                pvpSeletedItem.AddRange(selectedSlotList);

                this.currentProfile.SlotItemKey[1] = pvpSeletedItem;
                this.currentProfile.SaveSlotItemKey();
                break;
        }
    }

    /// <summary>
    /// Def is read before ClearSlot, which sets it to null. The matching cell is unmarked so it can
    /// be unlocked, and the lookup result is null-checked.
    /// </summary>
    private void HandlerSlotClicked(Slot sender)
    {
        this.infoPanel.showInfo(false);
        var cell = this.tableController.FindCellWithDef(sender.Def);
        if(cell!=null)
        {
            cell.selectInSlot = false;
        }
        this.slotController.ClearSlot(sender);
        // Any free slot reopens the table, but cells still held in other slots stay locked.
        if (this.slotController.emptySlotCount > 0)
        {
            this.tableController.UnlockAllUnselectedCells();
        }
    }

    /// <summary>
    /// A clicked cell is shown in the info panel and placed in the first empty slot. Filling the
    /// last slot locks the table.
    /// </summary>
    private void HandlerCellClicked(SelectTableCell sender)
    {
        this.infoPanel.setupInfo(sender.Def);
        this.infoPanel.showInfo(true);
        this.slotController.AddToEmptySlot(sender.Def);
        if (this.slotController.emptySlotCount == 0)
        {
            this.tableController.LockAllCells();
        }
    }

    /// <summary>
    /// Saves first, then steps one tab back: Item or PVPItem go to Skill, and Skill goes to Ally.
    /// From Ally it finishes any versus setup and leaves the screen.
    /// </summary>
    private void HandleBackButtonClick(GameObject sender)
    {
        SaveSlotToProfile();

        switch (this.currentTab)
        {
            case SelectionTab.Ally:
                CompleteSelectInPVP();
                Manager.SceneManager.OnClickBack();
                return;
            case SelectionTab.Skill:
                this.currentTab = SelectionTab.Ally;
                break;
            case SelectionTab.Item:
            case SelectionTab.PVPItem:
                this.currentTab = SelectionTab.Skill;
                break;
        }

        // The old slots are removed before the row is rebuilt for the new tab.
        this.slotController.RemoveAllSlots();
        this.ReloadSlot();
        this.ReloadTable();
        this.LockAllSelectedCell();

        if (this.slotController.emptySlotCount == 0)
        {
            this.tableController.LockAllCells();
        }

        this.titleLabel.text = Localization.instance.Get("txt_Select" + Enum.GetName(typeof(SelectionTab), currentTab));
    }

    /// <summary>
    /// Saves first, then steps forward: Ally goes to Skill, and Skill goes to Item in PVE or to
    /// PVPItem otherwise. Item continues the scene, and PVPItem also finishes versus setup before
    /// continuing.
    /// </summary>
    private void HandleNextButtonClick(GameObject sender)
    {
        this.infoPanel.showInfo(false);
        SaveSlotToProfile();
        switch (this.currentTab)
        {
            case SelectionTab.Ally:
                this.currentTab = SelectionTab.Skill;
                this.LockAllSelectedCell();
                break;
            case SelectionTab.Skill:
                if (GamePlayMode.PVE == this.currentProfile.GameMode)
                {
                    this.currentTab = SelectionTab.Item;
                }
                else
                {
                    this.currentTab = SelectionTab.PVPItem;
                }
                this.LockAllSelectedCell();
                break;
            case SelectionTab.Item:
                Manager.SceneManager.OnClickContinue();
                return;
            case SelectionTab.PVPItem:
                CompleteSelectInPVP();
                Manager.SceneManager.OnClickContinue();
                return;
        }
        this.slotController.RemoveAllSlots();
        this.ReloadSlot();
        this.ReloadTable();
        this.LockAllSelectedCell();

        if (this.slotController.emptySlotCount == 0)
        {
            this.tableController.LockAllCells();
        }

        this.titleLabel.text = Localization.instance.Get("txt_Select" + Enum.GetName(typeof(SelectionTab), currentTab));
    }

    /// <summary>
    /// In PVP it continues only while StartGameState is WaitingSetup, then moves the state to
    /// WaitingStartGame, so a second call does nothing. FakePVP always sets both states and
    /// continues. Other modes do nothing.
    /// </summary>
    private void CompleteSelectInPVP()
    {
        switch (Manager.UserProfileManager.GetSelectedProfile().GameMode)
        {
            case GamePlayMode.PVP:
                {
                    if (Manager.NetworkEventManager.StartGameState == StartGameState.WaitingSetup)
                    {
                        Manager.SceneManager.OnClickContinue();
                        Manager.NetworkEventManager.StartGameState = StartGameState.WaitingStartGame;
                    }
                }
                break;
            case GamePlayMode.FakePVP:
                {
                    Manager.NetworkEventManager.StartGameState = StartGameState.WaitingStartGame;
                    Manager.NetworkEventManager.ClientStartState = StartGameState.WaitingStartGame;
                    Manager.SceneManager.OnClickContinue();
                }
                break;

        }
    }

    private void UpdateCountDown(float value)
    {
    }

    /// <summary>
    /// Called by iTween when the countdown ends, and acts as a Next press. The tab is stored first
    /// because HandleNextButtonClick advances it. A press on PVPItem has already finished setup, so
    /// only the other tabs call CompleteSelectInPVP here.
    /// </summary>
    public void CompleteCountDown()
    {
        var tabBeforeNext = this.currentTab;
        this.HandleNextButtonClick(this.gameObject);
        if (tabBeforeNext != SelectionTab.PVPItem)
        {
            this.CompleteSelectInPVP();
        }
    }
}
