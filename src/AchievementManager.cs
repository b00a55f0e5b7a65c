/*
 * The achievement service on a child of the Manager object.
 */
using UnityEngine;

public class AchievementManager : MonoBehaviour {
}
