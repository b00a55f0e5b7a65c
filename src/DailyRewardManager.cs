/*
 * The daily reward service on a child of the Manager object; its rewards come with the daily-reward popup.
 */
using UnityEngine;

public class DailyRewardManager : MonoBehaviour {
}
