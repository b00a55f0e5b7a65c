/*
 * Keys of the lobby's messages. They are plain bytes so that a received table, whose enum keys
 * arrive as integers, still holds them: ReturnBool (false in a request, true in an accepted answer)
 * and PVPProfile (the sender's PVPProfile).
 */
public static class ParamKeyLobby {
    public const byte ReturnBool = 0;
    public const byte PVPProfile = 1;
}
