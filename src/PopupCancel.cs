/*
 * Button script whose click closes its popup through ClosePressed, reporting Close.
 */
using UnityEngine;

public class PopupCancel : MonoBehaviour {
	public PopupController popController;

	public void OnClick() {
		popController.ClosePressed();
	}
}
