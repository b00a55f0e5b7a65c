/*
 * The ad and engagement glue: app events, offer wall and video behind the internet and
 * availability checks, gems granted with a popup, takeovers pausing the music, and banners.
 */
using System.Collections.Generic;
using Muneris;
using Muneris.Appevent;
using Muneris.Bannerad;
using Muneris.Messaging;
using Muneris.Takeover;
using Muneris.Virtualitem;
using UnityEngine;
using Xunit;

public class MunerisTests {
    /// <summary>
    /// Loads a "Map" scene whose builder puts a message popup prefab under a PopupRoot, so the
    /// tests that check a popup's text have a popup to show.
    /// </summary>
    private static void StartWithPopups() {
        TestGame.Start();
        MessagePopup prefab = TestGame.MessagePopupPrefab(PopupType.Massage);
        TestGame.Scenes["Map"] = delegate { TestGame.PopupRoot(prefab); };
        TestGame.Load("Map");
    }

    /// <summary>
    /// Reads the "message" label of the first MessagePopup found in the scene; FindObjectOfType
    /// returns null when no popup is open, so this throws in that case.
    /// </summary>
    private static string ShownMessage() {
        return TestGame.Find(GameObject.FindObjectOfType<MessagePopup>().gameObject, "message").GetComponent<UILabel>().text;
    }

    [Fact]
    public void ReportsAppEvents() {
        TestGame.Start();
        Dictionary<string, string> map = new Dictionary<string, string>();
        map.Add("Level", "3");
        // The dictionary form is recorded as the name followed by its pairs in braces ("Won
        // {Level=3}"), LogPPA records its name as it stands, and customer support is recorded as
        // "customersupport".
        Manager.MunerisController.Report("Opened");
        Manager.MunerisController.Report("Won", map);
        Manager.MunerisController.LogPPA("1stWin");
        Manager.MunerisController.ShowCustomerSupport();
        Assert.Equal(new string[] { "Opened", "Won {Level=3}", "1stWin", "customersupport" }, AppEvents.Reported.ToArray());
    }

    [Fact]
    public void OfferWallAndVideoNeedTheInternetAndAnOffer() {
        StartWithPopups();
        // Nothing is marked available yet, so neither call reports an event.
        Manager.MunerisController.ShowOfferwall();
        Manager.MunerisController.LoadRewardVideo();
        Assert.Empty(AppEvents.Reported);

        // Marking "offerwall" available with a count of 1 is enough for ShowOfferwall to report
        // it.
        Takeovers.Available["offerwall"] = 1;
        Manager.MunerisController.ShowOfferwall();
        Assert.Equal(new string[] { "offerwall" }, AppEvents.Reported.ToArray());

        // Here the video is available but the network is not: the video is not reported, so the
        // single event is still the earlier "offerwall", and a message popup gives the reason.
        Application.internetReachability = NetworkReachability.NotReachable;
        Takeovers.Available["video"] = 1;
        Manager.MunerisController.LoadRewardVideo();
        Assert.Single(AppEvents.Reported);
        Assert.Equal("No internet connection. Please try again later.", ShownMessage());
    }

    [Fact]
    public void CachedGemsAreGrantedOnceWithAPopup() {
        StartWithPopups();
        // Gems cached in PlayerPrefs are granted when messages are checked; the expected totals
        // assume the started profile holds 10 gems, so 10 + 5 = 15.
        PlayerPrefs.SetInt("cachedGems", 5);
        Manager.MunerisController.CheckMessages();
        Assert.Equal(15, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Equal("You received 5 gems.", ShownMessage());
        // The cache is reset to 0 after granting, which is why the second CheckMessages leaves the
        // total at 15.
        Assert.Equal(0, PlayerPrefs.GetInt("cachedGems"));
        Manager.MunerisController.CheckMessages();
        Assert.Equal(15, Manager.UserProfileManager.GetSelectedProfile().Gems);
    }

    [Fact]
    public void AReceivedBundleGrantsItsConsumablesAsGems() {
        StartWithPopups();
        // Only the consumable entry counts: 10 + 20 = 30 gems, while the 7 non-consumables add
        // nothing and the popup names 20.
        List<VirtualItemAndQuantity> items = new List<VirtualItemAndQuantity>();
        items.Add(new VirtualItemAndQuantity(new VirtualItem(VirtualItemType.Consumable), 20));
        items.Add(new VirtualItemAndQuantity(new VirtualItem(VirtualItemType.NonConsumable), 7));
        VirtualItemBundleMessage message = new VirtualItemBundleMessage(new VirtualItemBundle(items));
        // Hands the message to every registered bundle callback.
        Callbacks.Deliver<IReceiveVirtualItemBundleMessageCallback>(delegate(IReceiveVirtualItemBundleMessageCallback c) {
            c.onReceiveVirtualItemBundleMessage(message);
        });
        Assert.Equal(30, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Equal("You received 20 gems.", ShownMessage());
        // The grant is also reported as a reward event tagged with the item name, stage, selected
        // hero and hero level.
        Assert.Contains("[Reward] Video {ItemName=Gems, Stage=1, SelectedHero=Hero1, HeroLevel=1}", AppEvents.Reported);
    }

    [Fact]
    public void TransfersGemsToCoins() {
        TestGame.Start();
        // After the transfer, the 10 gems the profile started with are gone and the profile holds
        // 600 coins.
        Manager.MunerisController.TransferGemToCoin(10, 100);
        Assert.Equal(0, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Equal(600, Manager.UserProfileManager.GetSelectedProfile().Coins);
    }

    [Fact]
    public void ATakeoverPausesTheDefaultMusicUntilItEnds() {
        TestGame.Start();
        AudioSource music = Manager.Audio.SoundControl.BGMSource;
        TakeoverEvent offer = new TakeoverEvent("offerwall");
        // Loading a takeover stops the background music source, and ending the request starts it
        // again.
        Callbacks.Deliver<ITakeoverCallback>(delegate(ITakeoverCallback c) { c.onLoadTakeover(offer, new TakeoverResponse()); });
        Assert.False(music.isPlaying);
        Callbacks.Deliver<ITakeoverCallback>(delegate(ITakeoverCallback c) { c.onEndTakeoverRequest(offer); });
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void ALoadedBannerShowsOnceBannersAreWanted() {
        TestGame.Start();
        // Banners are switched off before the ad loads, so the loaded view stays hidden until
        // ShowBanner(true), which shows it at y 50.
        MunerisCallbackHandler.ShowBanner(false);
        BannerAdView view = new BannerAdView();
        Callbacks.Deliver<IBannerAdCallback>(delegate(IBannerAdCallback c) { c.onLoadBannerAd(new BannerAdEvent(), new BannerAdResponse(view)); });
        Assert.False(view.shown);
        MunerisCallbackHandler.ShowBanner(true);
        Assert.True(view.shown);
        Assert.Equal(50, view.y);
    }
}
