/*
 * What a popup answers its caller's handler: a button pressed, or its show or hide animation ended,
 * or its countdown ran out (Timesup).
 */
public enum PopupResponse {
    Confirm,
    Cancel,
    Close,
    FinishShow,
    FinishHide,
    Timesup
}
