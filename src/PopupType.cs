/*
 * Popup kinds. The number is the key of the popup prefab in PopupManager's table and the Key of a
 * Definition handed to ShowPopup: 1 is the message popup, 6 the revive offer.
 */
public enum PopupType {
    None = 0,
    Massage = 1,
    Unlock = 2,
    Popup_Confirm = 3,
    Upgrade = 4,
    FreeGems = 5,
    Revive = 6,
    Result = 7,
    Transfer = 8,
    Shop = 9,
    Dungeon = 10,
    Lobby = 11,
    UseEnergy = 12,
    DailyReward = 13,
    Option = 14,
    Pause = 15,
    Tutorial = 16,
    AlertConfirmCancel = 17
}
