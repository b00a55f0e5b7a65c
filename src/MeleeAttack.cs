/*
 * A unit's close attack.
 */
public class MeleeAttack : AttackAction {
}
