/*
 * How the selected hero plays the next game: against the computer or against another player.
 */
public enum GamePlayMode {
    PVE,
    PVP,
    FakePVP,
    Local,
    // The battle files' name for PVE.
    Adventure = PVE
}
