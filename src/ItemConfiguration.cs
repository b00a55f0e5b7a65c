/*
 * The table of the items. Before-game items carry PVE and PVP flags ("1" where they may be picked);
 * of the in-game items, those flagged PVP may be picked for a versus game and those flagged shared
 * are given to every versus player.
 */
using System.Collections.Generic;
using Entity;

public class ItemConfiguration : Configuration {
    public Definition[] BeforeItemList {
        get { return ItemsWhere(null, true); }
    }

    public Definition[] GetPVPInGameItemList() {
        return ItemsWhere("PVP", false);
    }

    public Definition[] GetSharedInGameItemList() {
        return ItemsWhere("shared", false);
    }

    private Definition[] ItemsWhere(string flag, bool beforeGame) {
        List<Definition> items = new List<Definition>();
        foreach (Definition def in Definitions) {
            bool isBeforeGame = (ItemType)System.Enum.Parse(typeof(ItemType), def.GetAttributeValue("itemType") ?? "0") == ItemType.BeforeGame;
            if (isBeforeGame == beforeGame && (flag == null || def.GetAttributeValue(flag) == "1")) {
                items.Add(def);
            }
        }
        return items.ToArray();
    }
}
