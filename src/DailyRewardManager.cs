/*
 * The daily reward service on a child of the Manager object. AwardGift is the day, 1 to 7, whose
 * gift is due: each launch on the day after the last one moves it on a day (after 7 comes 1 again),
 * a launch after a longer break starts again at 1. ShowRewardPopup grants a gift from the gift
 * table (its coins and gems) and lists them in the message popup.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyRewardManager : MonoBehaviour {
    private const string KEY_GIFT_DAY = "GiftDay";
    private const string KEY_GIFT_DATE = "GiftDate";
    private const string DATE_FORMAT = "yyyy-MM-dd";

    public int AwardGift {
        get { return PlayerPrefs.GetInt(KEY_GIFT_DAY, 1); }
    }

    public void Awake() {
        string today = DateTime.Now.ToString(DATE_FORMAT);
        string last = PlayerPrefs.GetString(KEY_GIFT_DATE, today);
        if (last == today) {
            PlayerPrefs.SetInt(KEY_GIFT_DAY, AwardGift);
        } else if (last == DateTime.Now.AddDays(-1).ToString(DATE_FORMAT)) {
            PlayerPrefs.SetInt(KEY_GIFT_DAY, AwardGift % 7 + 1);
        } else {
            PlayerPrefs.SetInt(KEY_GIFT_DAY, 1);
        }
        PlayerPrefs.SetString(KEY_GIFT_DATE, today);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// A gift given for an event rather than a day (8: a versus win) waits in the profile's
    /// pending gifts until the lobby shows it, once however often it is earned meanwhile.
    /// </summary>
    public void ProcessOneOffReward(string rewardId) {
        if (!Manager.UserProfileManager.PendRewardList.Contains(rewardId)) {
            Manager.UserProfileManager.PendRewardList.Add(rewardId);
        }
    }

    public void ShowRewardPopup(string rewardId) {
        Manager.UserProfileManager.PendRewardList.Remove(rewardId);
        Definition gift = Manager.GiftConfig.GetDefinitionByInternalKey(rewardId);
        string icon = gift.GetAttributeValue("Icon");
        int coins = int.Parse(gift.GetAttributeValue("Cookies"));
        int gems = int.Parse(gift.GetAttributeValue("Gems"));
        string items = string.Empty;
        if (coins != 0) {
            Manager.UpgradeManager.Purchase(BuyUnit.Coins, -coins);
            items += icon + "," + coins + ";";
        }
        if (gems != 0) {
            Manager.UpgradeManager.Purchase(BuyUnit.Gems, -gems);
            items += icon + "," + gems + ";";
        }

        Hashtable attributes = new Hashtable();
        attributes.Add("Title", Localization.instance.Get(gift.GetAttributeValue("name")));
        attributes.Add("OKButtonLabel", Localization.instance.Get("txt_Back"));
        attributes.Add("CloseButtonVisible", "false");
        attributes.Add(RewardPopup.KEY_REWARDED_ITEM, items);
        Definition def = new Definition(((int)PopupType.Massage).ToString());
        def.AttributeMap = attributes;
        Manager.PopupManager.ShowPopup(null, def);
    }
}
