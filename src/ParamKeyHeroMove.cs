/*
 * Keys of the hero-move message: the hero's new Character.Direction and its position.
 */
public enum ParamKeyHeroMove {
    Direction,
    Position
}
