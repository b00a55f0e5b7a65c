/*
 * A unit's strongest attack, used on a target whenever it is ready, but never on an air unit.
 */
using UnityEngine;

public class MightyAttack : AttackAction {
    public bool NeedToUse {
        get { return CanAttack; }
    }

    /// <summary>
    /// True when the nearest target is an air unit.
    /// </summary>
    public bool CheckAirUnit {
        get {
            Character nearest = null;
            foreach (Character unit in UnitsInRange(true)) {
                if (nearest == null || Distance(unit) < Distance(nearest)) {
                    nearest = unit;
                }
            }
            return nearest != null && nearest.UnitType == UnitManager.UnitType.Air;
        }
    }

    private float Distance(Character unit) {
        return Mathf.Abs(unit.transform.position.x - transform.position.x);
    }
}
