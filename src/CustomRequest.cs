/*
 * The codes of the requests that one player of a versus game sends the other.
 */
public enum CustomRequest : byte {
    PVPProfile = 1,
    SendStartGame = 2,
    StartSetup = 3,
    Retry = 4,
    HeroMove = 5,
    SpecialAttack = 6
}
