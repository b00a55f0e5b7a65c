/*
 * Button script whose click confirms its popup through ConfirmPressed.
 */
using UnityEngine;

public class PopupConfirm : MonoBehaviour {
	public PopupController popController;

	public void OnClick() {
		popController.ConfirmPressed();
	}
}
