/*
 * Forwards NGUI's hover, press, click and double-click messages on this object to C# events,
 * passing the object itself as the sender. Handlers fire only while the component is enabled. The
 * last hover state is remembered so that re-enabling a highlighted button sends its hover state
 * again.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Event Dispatcher")]
public class UIButtonEventDispatcher : MonoBehaviour
{
    public delegate void EventHandler(GameObject sender);
    public event EventHandler ClickHandler;
    public event EventHandler MouseOverHandler;
    public event EventHandler MouseOutHandler;
    public event EventHandler PressHandler;
    public event EventHandler ReleaseHandler;
    public event EventHandler DoubleClickHandler;

    bool mStarted = false;
    bool mHighlighted = false;

    void Start() { mStarted = true; }
    /// <summary>
    /// The mStarted check skips the enable that happens before Start. After that, if the button was
    /// highlighted, the current highlight from UICamera is sent again as an over or out event.
    /// </summary>
    void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if (isOver)
            {
                if (MouseOverHandler != null)
                    MouseOverHandler(gameObject);
            }
            else if (MouseOutHandler != null)
                MouseOutHandler(gameObject);
            // Updated only while enabled, so hover changes during a disabled period are not
            // recorded.
            mHighlighted = isOver;
        }
    }

    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (isPressed)
            {
                if (PressHandler != null)
                    PressHandler(gameObject);
            }
            else if (ReleaseHandler != null)
                ReleaseHandler(gameObject);
        }
    }

    void OnClick()
    {
        if (enabled && ClickHandler != null)
            ClickHandler(gameObject);
    }

    void OnDoubleClick()
    {
        if (enabled && DoubleClickHandler != null)
            DoubleClickHandler(gameObject);
    }
}
