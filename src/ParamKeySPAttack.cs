/*
 * Keys of the special-attack message: the skill's index in the hero's list, and the hero's
 * position in the other side's view. A received table holds them as their integers.
 */
public enum ParamKeySPAttack {
    SPIndex,
    Position
}
