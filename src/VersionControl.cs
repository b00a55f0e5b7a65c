/*
 * The data-version service on a child of the Manager object.
 */
using UnityEngine;

public class VersionControl : MonoBehaviour {
}
