/*
 * The popups that the lobby asks for by number: a notice with one button, and a question.
 */
public enum PopupList {
    InformationPopup = (int)PopupType.Massage,
    ConfirmPopup = (int)PopupType.Popup_Confirm
}
