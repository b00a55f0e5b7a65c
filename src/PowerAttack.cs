/*
 * A unit's strong attack, used on a target whenever it is ready.
 */
public class PowerAttack : AttackAction {
    public bool NeedToUse {
        get { return CanAttack; }
    }
}
