/*
 * Where the two players of a versus game stand in starting it. None means no game is being set
 * up; Normal, to which the lobby resets both players, is its other name, so that being in a room
 * turns it to WaitingSetup (select the units), then WaitingStartGame (selection done).
 */
public enum StartGameState {
    None = 0,
    WaitingSetup = 1,
    WaitingStartGame = 2,
    Normal = None
}
