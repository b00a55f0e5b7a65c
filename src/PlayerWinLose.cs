/*
 * How a battle ended for the player.
 */
public enum PlayerWinLose {
    Win,
    Lose,
    Draw
}
