/*
 * Button that shows one definition's icon, or a blank icon when empty, together with a cancel
 * mark. A press calls pressHandler and then clears the button back to blank, whether it was filled
 * or not.
 */
using UnityEngine;

public class SlotButton : MonoBehaviour
{
    public delegate void PressHandler(SlotButton slotButton);

    public UIImageButton button;
    public UISprite cancel;
    public SlotButton.PressHandler pressHandler;
    private Definition def;

    private string BLANK_ICON_NAME = "popup_select_blankicon";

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

    public void SetupButton(Configuration config, string key)
    {
        this.def = config.GetDefinitionByInternalKey(key);
        this.SetupButton(this.def);
    }

    /// <summary>
    /// The same sprite is set for the normal, hover and pressed states and on the target, which is
    /// then resized to its native pixel size.
    /// </summary>
    public void SetupButton(Definition def)
    {
        this.def = def;
        if (def == null)
        {
            this.button.normalSprite = BLANK_ICON_NAME;
            this.cancel.enabled = false;
        }
        else
        {
            this.button.normalSprite = def.GetAttributeValue("icon");
            this.cancel.enabled = true;
        }
        this.button.hoverSprite = this.button.normalSprite;
        this.button.pressedSprite = this.button.normalSprite;
        this.button.target.spriteName = this.button.normalSprite;

        button.target.MakePixelPerfect();
    }

    /// <summary>
    /// NGUI calls OnPress on both press and release, and only the press acts. The handler runs
    /// before the reset so it can still read Def.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (!isPressed)
        {
            return;
        }
        Debug.Log(this + " pressed , empty this slot");
        if (this.pressHandler != null)
        {
            this.pressHandler(this);
        }
        this.button.normalSprite = BLANK_ICON_NAME;
        this.cancel.enabled = false;
        this.button.hoverSprite = this.button.normalSprite;
        this.button.pressedSprite = this.button.normalSprite;
        this.button.target.spriteName = this.button.normalSprite;
        button.target.MakePixelPerfect();
        this.def = null;
    }
}
