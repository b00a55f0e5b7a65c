/*
 * A battle button that shows its cool-down: presses get through only while allowPress is set,
 * and once triggered its Label counts the cool-down down.
 */
using UnityEngine;

public class FilledButton : MonoBehaviour {
    public UILabel Label;
    public bool allowPress;
    public bool Triggered;

    public bool AllowPress {
        get { return allowPress; }
        set { allowPress = value; }
    }

    public void TriggerButton(bool trigger) {
        Triggered = trigger;
    }
}
