/*
 * What the player picks up during a battle, on the GameCore object: coins, gems and the keys of
 * picked items. At the end SavePickedCoins adds the coins and gems to the profile and
 * SavePickedItem adds one of each picked item to its count; the profile's save then keeps them.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropItemsManager : MonoBehaviour {
    public int CollectedCoins;
    public int CollectedGems;
    public List<string> PickedList = new List<string>();

    /// <summary>
    /// The icons of the picked items, comma-separated: one a pick, or one an item when unique.
    /// </summary>
    public string GetPickedItemIcons(bool unique) {
        List<string> icons = new List<string>();
        foreach (string key in PickedList) {
            string icon = Manager.ItemConfig.GetDefinitionByInternalKey(key).GetAttributeValue("icon");
            if (!unique || !icons.Contains(icon)) {
                icons.Add(icon);
            }
        }
        return string.Join(",", icons.ToArray());
    }

    public void SavePickedItem() {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        foreach (string key in PickedList) {
            Dictionary<string, int> qty = profile.BeforeGameItemQty.ContainsKey(key) ? profile.BeforeGameItemQty : profile.InGameItemQty;
            int count;
            qty.TryGetValue(key, out count);
            qty[key] = count + 1;
        }
    }

    public void SavePickedCoins() {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        profile.Coins += CollectedCoins;
        profile.Gems += CollectedGems;
    }
}
