/*
 * Represents one selection slot that holds at most one definition, shown as its icon with a cancel
 * mark. SetupSlot fills or empties the slot and stores the click delegate, and ClearSlot empties
 * it. LockSlot turns the cancel mark into a lock and blocks clicks. A button click is forwarded to
 * the delegate only when the slot is clickable and filled.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
    public delegate void ClickSlotHandler(Slot sender);

    public int slotId = -1;
    public Slot.ClickSlotHandler clickHandler;
    public bool clickable;
    public Animation slotAnimation;

    [SerializeField]
    private UISprite cancel;

    [SerializeField]
    private UIImageButton slotButton;

    private Definition def;

    private string CANCEL_ICON_NAME = "btn_NO_2";

    private string LOCK_ICON_NAME = "icon_lock";

    public Definition Def
    {
        get
        {
            return this.def;
        }
        set
        {
            this.def = value;
        }
    }

    // Use this for initialization
    private void Start()
    {
        UIButtonEventDispatcher dispatcher = this.slotButton.GetComponent<UIButtonEventDispatcher>();
        if (dispatcher != null)
        {
            dispatcher.ClickHandler += this.HandleSlotButtonClick;
        }
    }

    /// <summary>
    /// Refills the slot with a new definition while keeping its id and handler. Does nothing until
    /// the three-argument overload has set a handler.
    /// </summary>
    public void SetupSlot(Definition def)
    {
        if (this.clickHandler != null)
        {
            this.SetupSlot(def, this.slotId, this.clickHandler);
        }
    }

    public void SetupSlot(Definition def, int slotId, Slot.ClickSlotHandler clickDelegate)
    {
        this.slotId = slotId;
        this.def = def;
        this.clickHandler = clickDelegate;

        if (def == null)
        {
            this.slotButton.target.enabled = false;
            this.cancel.enabled = false;
        }
        else
        {
            // The icon is used for all three button states, so hovering or pressing does not
            // change the picture.
            this.slotButton.target.spriteName = def.GetAttributeValue("icon");
            this.slotButton.target.enabled = true;
            this.slotButton.normalSprite = this.slotButton.target.spriteName;
            this.slotButton.hoverSprite = this.slotButton.target.spriteName;
            this.slotButton.pressedSprite = this.slotButton.target.spriteName;

            this.cancel.spriteName = CANCEL_ICON_NAME;
            this.cancel.enabled = true;
            ActiveAnimation.Play(this.slotAnimation, AnimationOrTween.Direction.Forward);
        }
        // Every setup makes the slot clickable again, whether or not it was locked before.
        clickable = true;
    }

    /// <summary>
    /// Returns false and changes nothing when the slot is already empty. Otherwise hides the icon
    /// and cancel mark and drops the definition.
    /// </summary>
    public bool ClearSlot()
    {
        Debug.Log("ClearSlot:" + slotId);
        if (def == null)
        {
            return false;
        }
        this.slotButton.target.enabled = false;
        this.cancel.enabled = false;
        this.def = null;
        return true;
    }

    /// <summary>
    /// Only a true argument has any effect. The slot then stops taking clicks, and the cancel mark
    /// shows the lock icon with its rotation reset.
    /// </summary>
    public void LockSlot(bool isLock)
    {
        if (!isLock)
        {
            return;
        }
        this.clickable = !isLock;
        if (isLock)
        {
            this.cancel.spriteName = LOCK_ICON_NAME;
            this.cancel.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            this.cancel.spriteName = CANCEL_ICON_NAME;
        }
    }

    private void HandleSlotButtonClick(GameObject sender)
    {
        if (!clickable)
        {
            return;
        }
        if (this.clickHandler != null && def != null)
        {
            this.clickHandler(this);
        }
    }
}
