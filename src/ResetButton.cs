/*
 * Resets the selected hero's profile after the player confirms it in a popup. OnPress shows a
 * Yes/No warning, and on Confirm the handler restores that hero's default profile, reloads it and
 * refreshes the panel if one is assigned.
 */
using UnityEngine;
using System.Collections;

public class ResetButton : MonoBehaviour {
    [SerializeField]
    private UserProfilePanel userProfielPanel;
    /// <summary>
    /// Called with true on press and false on release; only the press opens the popup.
    /// </summary>
    public void OnPress(bool isPressed) {
        if (!isPressed) {
            return;
        }
        ShowResetWarningPoup();
    }
    public void ShowResetWarningPoup() {
        Hashtable param = new Hashtable();
        param["Title"] = Localization.instance.Get("txt_Reset");
        param["Message"] = Localization.instance.Get("txt_RestoreProfileMsg");
        param["OKButtonLabel"] = Localization.instance.Get("txt_Yes");
        param["CancelButtonLabel"] = Localization.instance.Get("txt_No");
        param["PopupIcon"] = "icon_caution";

        // The popup type is chosen by the numeric PopupType value used as the definition key, and
        // the attribute map carries its texts and icon.
        string key = ((int)PopupType.Popup_Confirm).ToString();
        Definition def = new Definition(key);
        def.AttributeMap = param;
        Manager.PopupManager.ShowPopup(new PopupController.PopupHandler(PressResetWarningPopup), def);
    }
    private void PressResetWarningPopup(PopupResponse response) {
        switch(response) {
            case PopupResponse.Confirm:
                Manager.UserProfileManager.RestoreDefaultProfile(Manager.UserProfileManager.GetSelectedProfile().HeroKey);
                Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();
                if (userProfielPanel != null) {
                    // "HeroN" with four characters removed leaves N, and minus 1 gives the panel
                    // index; for example, "Hero2" becomes 1.
                    userProfielPanel.SetupUserProfile(int.Parse(Manager.UserProfileManager.GetSelectedHero().Substring(4)) - 1);
                }
                break;
            // Cancel and Close leave the profile unchanged.
            case PopupResponse.Cancel:
                break;
            case PopupResponse.Close:
                break;
        }
    }
}
