/*
 * Sends the versus game's requests to the other player; on a child of the Manager object.
 */
using UnityEngine;

public class RequestManager : MonoBehaviour {
}
