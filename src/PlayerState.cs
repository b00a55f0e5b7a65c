/*
 * The player's state at the end of a battle, numbered as PlayerWinLose, whose stored value the
 * result popup compares with it.
 */
public enum PlayerState {
    StateVictory = PlayerWinLose.Win,
    StateLost = PlayerWinLose.Lose,
    StateVictoryDraw = PlayerWinLose.Draw
}
