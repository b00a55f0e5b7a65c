/*
 * The versus game's network client, created by Manager as a plain object.
 */
using UnityEngine;
using ExitGames.Client.Photon.LoadBalancing;

public class PhotonNetworkManager : LoadBalancingClient {
    /// <summary>
    /// Asks for a new room for a versus game.
    /// </summary>
    public void CreateRoom() {
        Debug.Log("PhotonNetworkManager.CreateRoom");
    }
}
