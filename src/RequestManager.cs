/*
 * Sends the versus game's requests to the other player; on a child of the Manager object. Each
 * request is a copy of the caller's table with its code under KEY_REQUEST_CODE, which
 * CheckCustomRequestCode reads back on the receiving side.
 */
using System.Collections;
using UnityEngine;

public class RequestManager : MonoBehaviour {
    public const byte EVENT_REQUEST = 1;
    public const byte KEY_REQUEST_CODE = 200;

    public void SendRequestPVPProfile(Hashtable table) {
        SendRequest(CustomRequest.PVPProfile, table);
    }

    public void SendRequestStartGame(Hashtable table) {
        SendRequest(CustomRequest.SendStartGame, table);
    }

    public void SendRequestStartSetup(Hashtable table) {
        SendRequest(CustomRequest.StartSetup, table);
    }

    public void SendRequestRetryResult(Hashtable table) {
        SendRequest(CustomRequest.Retry, table);
    }

    public void SendRequestHeroMove(Hashtable table) {
        SendRequest(CustomRequest.HeroMove, table);
    }

    public void SendRequestSpecialAttack(Hashtable table) {
        SendRequest(CustomRequest.SpecialAttack, table);
    }

    public bool CheckCustomRequestCode(CustomRequest code, Hashtable table) {
        return table.ContainsKey(KEY_REQUEST_CODE) && table[KEY_REQUEST_CODE].Equals((byte)code);
    }

    private void SendRequest(CustomRequest code, Hashtable table) {
        Hashtable request = new Hashtable(table);
        request[KEY_REQUEST_CODE] = (byte)code;
        Manager.PhotonNetworkManager.RaiseEvent(EVENT_REQUEST, request);
    }
}
