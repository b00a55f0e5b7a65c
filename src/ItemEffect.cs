/*
 * The status icon of an item's effect, shown under a side's life bar while a buff lasts (the
 * prefab Prefabs/Effects/Item/ItemEffect). SetupEffect shows the item's icon; EndBuff removes it.
 */
using UnityEngine;

public class ItemEffect : MonoBehaviour {
    public UISprite icon;

    public void SetupEffect(string iconName) {
        icon.spriteName = iconName;
    }

    public void EndBuff() {
        Destroy(gameObject);
    }
}
