/*
 * Button script whose click answers its popup through CancelPressed, reporting Cancel.
 */
using UnityEngine;

public class PopupCancel : MonoBehaviour {
	public PopupController popController;

	public void OnClick() {
		popController.CancelPressed();
	}
}
