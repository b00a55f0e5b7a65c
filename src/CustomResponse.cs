/*
 * The codes of the answers to the other player's requests.
 */
public enum CustomResponse : byte {
    PVPProfile = 1,
    StartGame = 2,
    StartSetup = 3,
    SpecialAttack = 6
}
