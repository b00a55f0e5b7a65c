/*
 * The network happenings that PhotonNetworkManager raises to the game: connection, lobby and room
 * changes.
 */
public enum PhotonNetworkEvent {
    RoomListUpdate,
    JoinedLobby,
    JoinedRoom,
    JoinRoomFailed,
    PlayerJoined,
    PlayerDisconnected,
    Disconnected,
    FailedToConnect
}
