/*
 * How the selected hero plays the next game: against the computer or against another player.
 * None is a profile with no mode yet; FakePVP a versus game against a made-up opponent.
 */
public enum GamePlayMode {
    PVE,
    PVP,
    None,
    FakePVP,
    Local,
    // The battle files' name for PVE.
    Adventure = PVE
}
