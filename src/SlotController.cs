/*
 * The row of slots on the selection screen. The row's Slot objects are placed in the scene;
 * AddSlots shows as many as it is given entries and fills them, RemoveAllSlots empties and hides
 * them all. slotList holds the slots in use, in order.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlotController : MonoBehaviour {
    [SerializeField]
    private Slot[] slots;

    public List<Slot> slotList = new List<Slot>();

    public int emptySlotCount {
        get {
            int count = 0;
            foreach (Slot slot in slotList) {
                if (slot.Def == null) {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// One slot per entry, a null entry giving an empty slot; the slots past the entries are
    /// hidden.
    /// </summary>
    public void AddSlots(List<Definition> defs, Slot.ClickSlotHandler clickHandler) {
        slotList.Clear();
        for (int i = 0; i < slots.Length; i++) {
            slots[i].gameObject.SetActive(i < defs.Count);
            if (i < defs.Count) {
                slots[i].SetupSlot(defs[i], i, clickHandler);
                slotList.Add(slots[i]);
            }
        }
    }

    public void LockAllCells(bool isLock) {
        foreach (Slot slot in slotList) {
            slot.LockSlot(isLock);
        }
    }

    public List<string> GetSelectedSlotKeyList() {
        List<string> keys = new List<string>();
        foreach (Slot slot in slotList) {
            if (slot.Def != null) {
                keys.Add(slot.Def.Key);
            }
        }
        return keys;
    }

    public void ClearSlot(Slot slot) {
        slot.ClearSlot();
    }

    public void AddToEmptySlot(Definition def) {
        foreach (Slot slot in slotList) {
            if (slot.Def == null) {
                slot.SetupSlot(def);
                return;
            }
        }
    }

    public void RemoveAllSlots() {
        foreach (Slot slot in slots) {
            slot.ClearSlot();
            slot.gameObject.SetActive(false);
        }
        slotList.Clear();
    }
}
