/*
 * Sends the answers to the other player's requests; on a child of the Manager object. An answer is
 * often built from the received request, so the copy that goes out drops the request's code and
 * carries its own under KEY_RESPONSE_CODE, which CheckCustomResponseCode reads back.
 */
using System.Collections;
using UnityEngine;

public class ResponseManager : MonoBehaviour {
    public const byte EVENT_RESPONSE = 2;
    public const byte KEY_RESPONSE_CODE = 201;

    public void SendResponsePVPProfile(Hashtable table) {
        SendResponse(CustomResponse.PVPProfile, table);
    }

    public void SendResponseStartGame(Hashtable table) {
        SendResponse(CustomResponse.StartGame, table);
    }

    public void SendResponseStartSetup(Hashtable table) {
        SendResponse(CustomResponse.StartSetup, table);
    }

    public bool CheckCustomResponseCode(CustomResponse code, Hashtable table) {
        return table.ContainsKey(KEY_RESPONSE_CODE) && table[KEY_RESPONSE_CODE].Equals((byte)code);
    }

    private void SendResponse(CustomResponse code, Hashtable table) {
        Hashtable response = new Hashtable(table);
        response.Remove(RequestManager.KEY_REQUEST_CODE);
        response[KEY_RESPONSE_CODE] = (byte)code;
        Manager.PhotonNetworkManager.RaiseEvent(EVENT_RESPONSE, response);
    }
}
