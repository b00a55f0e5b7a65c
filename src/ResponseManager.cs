/*
 * Handles the other player's answers in a versus game; on a child of the Manager object.
 */
using UnityEngine;

public class ResponseManager : MonoBehaviour {
}
