/*
 * A healer's spell. It is needed when a unit of its own side within range has lost health; the
 * healer is watched over while any unit of its side stands within range, and then waits rather
 * than walking on.
 */
public class HealingSpell : AttackAction {
    public bool NeedToUse {
        get {
            foreach (Character unit in UnitsInRange(false)) {
                if (unit.Hp < unit.MaxHp) {
                    return true;
                }
            }
            return false;
        }
    }

    public bool IsBeingWatched {
        get { return UnitsInRange(false).Count > 0; }
    }
}
