/*
 * Scales the power of an attack (action, which a subclass picks) from its starting value: a value
 * of 0.5 gives 1.5 times it, and it never drops below zero. Reset restores it.
 */
using UnityEngine;

public class ActionPowerBuff : Buff {
    protected AttackAction action;
    protected float originalPower;

    protected override void Awake() {
        base.Awake();
        originalPower = action.power;
    }

    protected override void Reset() {
        action.power = originalPower;
    }

    protected override void UpdateValue(float value) {
        action.power = originalPower * Mathf.Max(1f + value, 0f);
    }
}
