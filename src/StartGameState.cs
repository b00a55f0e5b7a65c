/*
 * Where the two players of a versus game stand in starting it; None means no game is being set up.
 */
public enum StartGameState {
    None = 0
}
