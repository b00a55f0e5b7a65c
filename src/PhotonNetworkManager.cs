/*
 * The versus game's network client, created by Manager as a plain object and serviced each frame
 * by NetworkEventManager. It turns the client's callbacks into the game's network events
 * (EventHandler) and hands the other player's messages on as their event code and table
 * (CustomEventHandler). The host is the room's master client, and anyone who is in no room.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class PhotonNetworkManager : LoadBalancingClient {
    public delegate void NetworkEvent(PhotonNetworkEvent e, object data);
    public delegate void CustomEvent(byte eventCode, Hashtable evData);

    public NetworkEvent EventHandler;
    public CustomEvent CustomEventHandler;

    /// <summary>
    /// The preferred cloud region, as a ServerRegion.
    /// </summary>
    public int perferServerRegion;

    public Dictionary<string, Room> Rooms {
        get { return RoomInfoList; }
    }

    public bool IsHost() {
        return CurrentRoom == null || CurrentRoom.MasterClientId == LocalPlayer.ID;
    }

    /// <summary>
    /// Opens a two-player room, whose listed properties the lobby's room list shows.
    /// </summary>
    public void CreateRoom(Hashtable properties, string[] listed) {
        OpCreateRoom(null, true, true, 2, properties, listed);
    }

    public void JoinRoom(string roomName) {
        OpJoinRoom(roomName);
    }

    public void LeaveRoom() {
        OpLeaveRoom();
    }

    public void RaiseEvent(byte eventCode, Hashtable evData) {
        OpRaiseEvent(eventCode, evData, true, 0);
    }

    public override void OnStatusChanged(StatusCode statusCode) {
        base.OnStatusChanged(statusCode);
        if (statusCode == StatusCode.ExceptionOnConnect) {
            Raise(PhotonNetworkEvent.FailedToConnect, statusCode);
        } else if (statusCode == StatusCode.Disconnect) {
            Raise(PhotonNetworkEvent.Disconnected, statusCode);
        }
    }

    public override void OnOperationResponse(OperationResponse operationResponse) {
        base.OnOperationResponse(operationResponse);
        switch (operationResponse.OperationCode) {
        case OperationCode.JoinLobby:
            Raise(PhotonNetworkEvent.JoinedLobby, null);
            break;
        case OperationCode.CreateGame:
        case OperationCode.JoinGame:
        case OperationCode.JoinRandomGame:
            Raise(operationResponse.ReturnCode == ErrorCode.Ok ? PhotonNetworkEvent.JoinedRoom : PhotonNetworkEvent.JoinRoomFailed, operationResponse.ReturnCode);
            break;
        }
    }

    public override void OnEvent(EventData photonEvent) {
        base.OnEvent(photonEvent);
        switch (photonEvent.Code) {
        case EventCode.GameList:
        case EventCode.GameListUpdate:
            Raise(PhotonNetworkEvent.RoomListUpdate, Rooms);
            break;
        case EventCode.Join:
            Raise(PhotonNetworkEvent.PlayerJoined, photonEvent[ParameterCode.ActorNr]);
            break;
        case EventCode.Leave:
            Raise(PhotonNetworkEvent.PlayerDisconnected, photonEvent[ParameterCode.ActorNr]);
            break;
        default:
            if (CustomEventHandler != null) {
                CustomEventHandler(photonEvent.Code, (Hashtable)photonEvent[ParameterCode.CustomEventContent]);
            }
            break;
        }
    }

    private void Raise(PhotonNetworkEvent e, object data) {
        if (EventHandler != null) {
            EventHandler(e, data);
        }
    }
}
