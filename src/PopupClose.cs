/*
 * Passes a click on to the assigned popup's ClosePressed.
 */
using UnityEngine;

public class PopupClose : MonoBehaviour {
	public PopupController popController;

	public void OnClick() {
		popController.ClosePressed();
	}
}
