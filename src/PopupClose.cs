/*
 * Passes an Onclick call on to the assigned popup's ClosePressed.
 */
using UnityEngine;

public class PopupClose : MonoBehaviour {
	public PopupController popController;

	public void Onclick() {
		popController.ClosePressed();
	}
}
