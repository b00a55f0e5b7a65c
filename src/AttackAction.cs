/*
 * An ability that must rest interval seconds after each use. The time left counts down only
 * through CoolDown, which the cool-down actions of the unit's FSM call each fixed update. Its power
 * and critical rate are the figures that the attack buffs change.
 */
using UnityEngine;

public class AttackAction : CharacterAction {
    /// <summary>
    /// Seconds between two uses.
    /// </summary>
    public float interval;

    public float power;

    public float criticalRate;

    /// <summary>
    /// Seconds left before the ability is ready again.
    /// </summary>
    public float coolDownTime;

    public bool CanAttack {
        get { return coolDownTime <= 0f; }
    }

    public void CoolDown(float deltaTime) {
        coolDownTime = Mathf.Max(coolDownTime - deltaTime, 0f);
    }
}
