/*
 * The versus game's network client, created by Manager as a plain object.
 */
using UnityEngine;

public class PhotonNetworkManager {
    private int roomsRequested;

    /// <summary>
    /// Asks for a new room; the lobby opens it once the client is connected.
    /// </summary>
    public void CreateRoom() {
        roomsRequested++;
        Debug.Log("PhotonNetworkManager.CreateRoom " + roomsRequested);
    }
}
