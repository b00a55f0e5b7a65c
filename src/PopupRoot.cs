/*
 * Holds a list of popup controllers assigned in the inspector.
 */
using UnityEngine;

public class PopupRoot : MonoBehaviour
{
	public PopupController[] preloadPopupList;
}
