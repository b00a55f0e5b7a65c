/*
 * Adds its value to the critical rate of an attack (action, which a subclass picks): 0.2 on a rate
 * of 0.1 gives 0.3. Reset restores the starting rate.
 */
public class ActionCriticalRateBuff : Buff {
    protected AttackAction action;
    protected float originalCriticalRate;

    protected override void Awake() {
        base.Awake();
        originalCriticalRate = action.criticalRate;
    }

    protected override void Reset() {
        action.criticalRate = originalCriticalRate;
    }

    protected override void UpdateValue(float value) {
        action.criticalRate = originalCriticalRate + value;
    }
}
