/*
 * The versus game's network client, created by Manager as a plain object.
 */
using UnityEngine;

public class PhotonNetworkManager {
    /// <summary>
    /// Asks for a new room for a versus game.
    /// </summary>
    public void CreateRoom() {
        Debug.Log("PhotonNetworkManager.CreateRoom");
    }

    /// <summary>
    /// True when this client decides for the game: the room's master, and always outside a room
    /// (the client joins none yet).
    /// </summary>
    public bool IsHost() {
        return true;
    }
}
