/*
 * A unit's shot at a distance.
 */
public class RangedAttack : AttackAction {
}
