/*
 * Scales the interval of an attack (action, which a subclass picks) from its starting value: a
 * value of -0.5 halves it, with a tenth of it as the floor. Reset restores it.
 */
using UnityEngine;

public class ActionIntervalBuff : Buff {
    protected AttackAction action;
    protected float originalInterval;

    protected override void Awake() {
        base.Awake();
        if (action != null) {
            originalInterval = action.interval;
        }
    }

    protected override void Reset() {
        action.interval = originalInterval;
    }

    protected override void UpdateValue(float value) {
        action.interval = originalInterval * Mathf.Max(1f + value, 0.1f);
    }
}
