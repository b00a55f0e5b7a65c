/*
 * The daily reward: which day's gift is due after a launch, and the seven-day strip with that day
 * lit.
 */
using System;
using UnityEngine;
using Xunit;

public class DailyRewardTests {
    /// <summary>
    /// Builds the popup prefab and the one-day prefab it copies; each object is kept inactive while
    /// its fields are wired so that it is ready before it first runs.
    /// </summary>
    private static DailyRewardPopup PopupPrefab() {
        GameObject go = new GameObject("DailyRewardPopup");
        go.SetActive(false);
        go.AddComponent<UIPanel>();
        DailyRewardPopup popup = go.AddComponent<DailyRewardPopup>();
        // TestGame.Set fills the popup's fields by name, standing in for the references a scene
        // would hold.
        TestGame.Set(popup, "screenPlane", TestGame.Widget<UISprite>(go, "ScreenPlane"));
        TestGame.Set(popup, "title", TestGame.Widget<UILabel>(go, "title"));
        TestGame.Set(popup, "message", TestGame.Widget<UILabel>(go, "message"));
        TestGame.Set(popup, "dayContent", ManagerPrefab.Child(go, "Days").transform);

        // The popup makes one copy of this Day prefab for each day of the strip; test 291 counts
        // seven.
        GameObject day = new GameObject("Day");
        day.SetActive(false);
        DailyRewardContent content = day.AddComponent<DailyRewardContent>();
        foreach (string sprite in new string[] { "awardImage", "awardGlowImage", "cookiesImage", "gemsImage" }) {
            TestGame.Set(content, sprite, TestGame.Widget<UISprite>(day, sprite));
        }
        foreach (string label in new string[] { "awardGems", "awardCookies", "awardDay" }) {
            TestGame.Set(content, label, TestGame.Widget<UILabel>(day, label));
        }
        EngineHost.MakePrefab(day);
        TestGame.Set(popup, "dailyRewardContent", content);
        EngineHost.MakePrefab(go);
        return popup;
    }

    [Theory]
    [InlineData(1, 3, 4)]
    [InlineData(1, 7, 1)]
    [InlineData(0, 3, 3)]
    [InlineData(2, 5, 1)]
    public void ALaunchOnTheNextDayMovesTheGiftOnADay(int daysAgo, int savedDay, int due) {
        TestGame.Start();
        // The date is stored in yyyy-MM-dd form, shifted back by daysAgo from today.
        PlayerPrefs.SetString("GiftDate", DateTime.Now.AddDays(-daysAgo).ToString("yyyy-MM-dd"));
        PlayerPrefs.SetInt("GiftDay", savedDay);
        PlayerPrefs.Save();
        // Restart simulates a new launch, so the manager reads the saved date and day again when
        // it decides which gift is due.
        TestGame.Restart();
        Assert.Equal(due, Manager.DailyRewardManager.AwardGift);
    }

    [Fact]
    public void TheStripLightsTheDueDayAndShowsEachDaysGift() {
        TestGame.Start();
        DailyRewardPopup prefab = PopupPrefab();
        // The Map scene is built with the popup prefab registered at the popup root, so ShowPopup
        // below can create it.
        TestGame.Scenes["Map"] = delegate { TestGame.PopupRoot(prefab); };
        TestGame.Load("Map");
        Definition def = new Definition(((int)PopupType.DailyReward).ToString());
        def.AttributeMap["Title"] = "Daily gift";
        GameObject popup = Manager.PopupManager.ShowPopup(null, def).gameObject;

        Transform days = TestGame.Find(popup, "Days").transform;
        Assert.Equal(7, days.childCount);
        DailyRewardContent first = days.GetChild(0).GetComponent<DailyRewardContent>();
        Assert.Equal("Day 1", TestGame.Get<UILabel>(first, "awardDay").text);
        // The label is the amount followed by a line break and "X".
        Assert.Equal("100\nX", TestGame.Get<UILabel>(first, "awardCookies").text);
        // The first day gives cookies but no gems, so its gems label is switched off.
        Assert.False(TestGame.Get<UILabel>(first, "awardGems").enabled);
        // The due day, which is day 1 on a fresh start, is drawn with full red; the fourth day is
        // drawn at half, which is how the strip marks the lit day.
        Assert.Equal(1f, TestGame.Get<UISprite>(first, "awardImage").color.r);
        DailyRewardContent fourth = days.GetChild(3).GetComponent<DailyRewardContent>();
        Assert.Equal("2\nX", TestGame.Get<UILabel>(fourth, "awardGems").text);
        Assert.Equal(0.5f, TestGame.Get<UISprite>(fourth, "awardImage").color.r);
        // The fourth of the seven days sits at x 0, so the strip is centred on its middle day.
        Assert.Equal(0f, days.GetChild(3).localPosition.x);
    }
}
