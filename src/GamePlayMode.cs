/*
 * How the selected hero plays the next game: against the computer or against another player.
 */
public enum GamePlayMode {
    PVE,
    PVP
}
