/*
 * The side a unit fights for. The player's side has two names: Player, and Hero in the buffs.
 */
public enum UnitOwner {
    Player,
    Enemy,
    Hero = Player
}
