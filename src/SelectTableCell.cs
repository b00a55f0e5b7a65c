/*
 * One entry of the selection table: its icon, its count on the item tabs, and a lock mark. A
 * click reaches the table's handler unless the cell is locked. selectInSlot tells that the entry
 * sits in a slot, so that unlocking the table leaves it locked.
 */
using UnityEngine;

public class SelectTableCell : MonoBehaviour {
    public delegate void ClickCellHandler(SelectTableCell sender);

    public bool selectInSlot;
    public ClickCellHandler clickHandler;

    [SerializeField]
    private UISprite icon;

    [SerializeField]
    private UILabel qtyLabel;

    [SerializeField]
    private UISprite lockSprite;

    private Definition def;
    private bool locked;

    public Definition Def {
        get { return def; }
    }

    public void SetupCell(SelectionTab tab, Definition def, ClickCellHandler clickHandler) {
        this.def = def;
        this.clickHandler = clickHandler;
        icon.spriteName = def.GetAttributeValue("icon");
        qtyLabel.enabled = tab == SelectionTab.Item || tab == SelectionTab.PVPItem;
        qtyLabel.text = "x" + def.GetAttributeValue("qty");
        LockCell(false);
    }

    public void LockCell(bool isLock) {
        locked = isLock;
        lockSprite.enabled = isLock;
    }

    /// <summary>
    /// A picked cell goes into a slot, so it is marked and locked, that it is not picked twice.
    /// </summary>
    private void OnClick() {
        if (!locked && clickHandler != null) {
            selectInSlot = true;
            LockCell(true);
            clickHandler(this);
        }
    }
}
