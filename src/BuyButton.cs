/*
 * Opens the configured shop popup on click, with no configuration or definition, and refreshes
 * tabHost's current tab when the popup ends with Confirm or Close.
 */
using UnityEngine;
using Entity;
public class BuyButton : MonoBehaviour {
    [SerializeField]
    private PopupType popup;
    [SerializeField]
    private UITabHost tabHost;

	public virtual void OnClick() {
        Manager.PopupManager.ShowPopup(popup, new PopupController.PopupHandler(OnShopPopupClose), null, null);
	}

    public void OnShopPopupClose(PopupResponse response) {
        switch(response) {
            case PopupResponse.Confirm:
                if (tabHost != null) {
                    tabHost.RefreshCurrentTab();
                }
                break;
            // Cancel leaves the tab as it is.
            case PopupResponse.Cancel:
                break;
            case PopupResponse.Close:
                if (tabHost != null) {
                    tabHost.RefreshCurrentTab();
                }
                break;
        }
    }
}
