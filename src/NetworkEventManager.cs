/*
 * Holds the state of a versus game being set up, on a child of the Manager object, and asks the
 * network client for rooms.
 */
using UnityEngine;

public class NetworkEventManager : MonoBehaviour {
    public StartGameState StartGameState = StartGameState.None;

    public void CreateRoom() {
        Manager.PhotonNetworkManager.CreateRoom();
    }
}
