/*
 * The popups through which the player gets coins and gems, and the dungeon and banner popups,
 * built as their prefabs are: free gems with its offers, music and back key; the shop's packages;
 * the gem-to-coin transfer; unlocking a dungeon; a banner with its downloaded image.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each prefab builder creates a widget on a child named after the serialized field it fills, so
/// TestGame.Find can later locate it by that field name; the tests then drive each popup through
/// PopupManager and check its labels, layout, music and responses.
/// </summary>
public class ShopPopupTests {
    /// <summary>A widget on a new child named after the serialized field that it fills.</summary>
    public static T Field<T>(object target, GameObject parent, string field) where T : Component {
        T widget = TestGame.Widget<T>(parent, field);
        TestGame.Set(target, field, widget);
        return widget;
    }

    /// <summary>
    /// Unlike TestGame.Button, this gives the child only a collider and the behaviour that points
    /// back at the popup, with no image button and no label; callers add those themselves where a
    /// prefab needs them.
    /// </summary>
    public static GameObject Button<T>(GameObject parent, PopupController popup, string name) where T : MonoBehaviour {
        GameObject go = ManagerPrefab.Child(parent, name);
        go.AddComponent<BoxCollider>();
        // popController is set by reflection, walking base types, so T must declare or inherit
        // that field.
        TestGame.Set(go.AddComponent<T>(), "popController", popup);
        return go;
    }

    /// <summary>
    /// Returns its argument, so a builder can register the prefab and read a component from it in
    /// one expression.
    /// </summary>
    private static GameObject Prefab(GameObject root) {
        EngineHost.MakePrefab(root);
        return root;
    }

    public static FreeGemsPopup FreeGemsPrefab() {
        FreeGemsPopup popup;
        GameObject body = TestGame.PopupBody("FreeGemsPopup", out popup);
        TestGame.Set(popup, "package", ManagerPrefab.Child(body, "Packages").transform);
        TestGame.Set(popup, "audioClip", Resources.Load("Audio/BGM/FreeGems", typeof(AudioClip)));
        Button<PopupClose>(body, popup, "closeButton");
        GameObject package = new GameObject("FreeGemsPackage");
        package.SetActive(false);
        FreeGemsPackage component = package.AddComponent<FreeGemsPackage>();
        Field<UISprite>(component, package, "icon");
        Field<UILabel>(component, package, "priceLabel");
        TestGame.Set(component, "purchaseBtn", TestGame.DispatcherButton(package, "purchaseBtn").GetComponent<UIButtonEventDispatcher>());
        // The popup keeps the package as a template in freeGemsPackage, and the asserts below find
        // its copies under the popup.
        TestGame.Set(popup, "freeGemsPackage", Prefab(package).GetComponent<FreeGemsPackage>());
        return Prefab(popup.gameObject).GetComponent<FreeGemsPopup>();
    }

    public static ShopPopup ShopPrefab() {
        ShopPopup popup;
        GameObject body = TestGame.PopupBody("ShopPopup", out popup);
        TestGame.Set(popup, "package", ManagerPrefab.Child(body, "Packages").transform);
        TestGame.Set(popup, "coinInfo", ManagerPrefab.Child(body, "CoinInfo").transform);
        TestGame.Set(popup, "audioClip", Resources.Load("Audio/BGM/Shop", typeof(AudioClip)));
        GameObject freeCoins = ManagerPrefab.Child(body, "FreeCoins");
        freeCoins.AddComponent<BoxCollider>();
        // The free-coins button and its label sit on a child that also holds a collider, so the
        // test can check that both the sprite and the click area are switched off together.
        Field<UISprite>(popup, freeCoins, "freeCoinsBtn");
        // freeCoinsLable is spelled as the field is, because Set looks it up by exact name.
        Field<UILabel>(popup, freeCoins, "freeCoinsLable");
        GameObject package = new GameObject("ShopPackage");
        package.SetActive(false);
        ShopPackage component = package.AddComponent<ShopPackage>();
        Field<UISprite>(component, package, "icon");
        Field<UILabel>(component, package, "amountLabel");
        Field<UILabel>(component, package, "priceLabel");
        TestGame.Set(component, "purchaseBtn", TestGame.DispatcherButton(package, "purchaseBtn").GetComponent<UIButtonEventDispatcher>());
        TestGame.Set(popup, "shopPackage", Prefab(package).GetComponent<ShopPackage>());
        return Prefab(popup.gameObject).GetComponent<ShopPopup>();
    }

    public static TransferPopup TransferPrefab() {
        TransferPopup popup;
        GameObject body = TestGame.PopupBody("TransferPopup", out popup);
        Field<UILabel>(popup, body, "title");
        TestGame.Set(popup, "package", ManagerPrefab.Child(body, "Packages").transform);
        // The close button gets a PopupClose behaviour and an image button, and the popup's
        // closeButton field holds that image button.
        GameObject close = Button<PopupClose>(body, popup, "closeButton");
        TestGame.Set(popup, "closeButton", close.AddComponent<UIImageButton>());
        // Both effect labels move to (0, 50, 0) and fade to alpha 0 over 0.5 s each; the tweens
        // start disabled so nothing plays until a transfer runs.
        foreach (string effect in new string[] { "transferCoinEffect", "transferGemEffect" }) {
            UILabel label = Field<UILabel>(popup, body, effect);
            TweenPosition move = label.gameObject.AddComponent<TweenPosition>();
            move.to = new Vector3(0f, 50f, 0f);
            move.duration = 0.5f;
            move.enabled = false;
            // Only the coin label's move reports its end, to EndCoinPosTransfer on the popup, so
            // the popup gets one callback per transfer rather than one per label.
            if (effect == "transferCoinEffect") {
                move.eventReceiver = popup.gameObject;
                move.callWhenFinished = "EndCoinPosTransfer";
            }
            TweenColor fade = label.gameObject.AddComponent<TweenColor>();
            fade.to = new Color(1f, 1f, 1f, 0f);
            fade.duration = 0.5f;
            fade.enabled = false;
        }
        // The transfer popup's CoinInfo holds its own gem and coin labels, which the transfer test
        // reads after the effects end.
        GameObject wallet = ManagerPrefab.Child(body, "CoinInfo");
        CoinInfo coinInfo = wallet.AddComponent<CoinInfo>();
        Field<UILabel>(coinInfo, wallet, "gemLabel");
        Field<UILabel>(coinInfo, wallet, "coinLabel");
        TestGame.Set(popup, "coinInfo", coinInfo);
        GameObject package = new GameObject("TransferPackage");
        package.SetActive(false);
        TransferPackage component = package.AddComponent<TransferPackage>();
        Field<UILabel>(component, package, "gemLabel");
        Field<UILabel>(component, package, "coinLabel");
        TestGame.Set(component, "transferBtn", TestGame.DispatcherButton(package, "transferBtn").GetComponent<UIButtonEventDispatcher>());
        TestGame.Set(popup, "transferPackage", Prefab(package).GetComponent<TransferPackage>());
        return Prefab(popup.gameObject).GetComponent<TransferPopup>();
    }

    private static DungeonPopup DungeonPrefab() {
        DungeonPopup popup;
        GameObject body = TestGame.PopupBody("DungeonPopup", out popup);
        foreach (string sprite in new string[] { "dungeonIcon", "unitIcon" }) {
            Field<UISprite>(popup, body, sprite);
        }
        foreach (string label in new string[] { "nameLabel", "descriptionLabel", "priceLabel", "messageLabel", "buyButtonLabel" }) {
            Field<UILabel>(popup, body, label);
        }
        // The buy button is a PopupConfirm with an enhanced image button, whose enabled flag the
        // dungeon test reads to see a purchase refused.
        TestGame.Set(popup, "buyButton", Button<PopupConfirm>(body, popup, "buyButton").AddComponent<UIEnhancedImageButton>());
        return Prefab(popup.gameObject).GetComponent<DungeonPopup>();
    }

    private static BannerPopup BannerPrefab() {
        BannerPopup popup;
        GameObject body = TestGame.PopupBody("BannerPopup", out popup);
        // backgound is spelled as the popup's field is.
        Field<UISlicedSprite>(popup, body, "backgound");
        Field<UISprite>(popup, body, "image");
        Field<UITexture>(popup, body, "bannerImg");
        foreach (string label in new string[] { "title", "imageTitle", "message" }) {
            Field<UILabel>(popup, body, label);
        }
        string[] buttons = { "okButton", "cancelButton", "closeButton" };
        // Index 0, the OK button, confirms; the cancel and close buttons both use PopupClose. Only
        // OK and cancel (i < 2) get a label field named after the button plus "Label".
        for (int i = 0; i < 3; i++) {
            GameObject go = i == 0 ? Button<PopupConfirm>(body, popup, buttons[i]) : Button<PopupClose>(body, popup, buttons[i]);
            UIImageButton button = go.AddComponent<UIImageButton>();
            button.target = go.AddComponent<UISprite>();
            TestGame.Set(popup, buttons[i], button);
            if (i < 2) {
                Field<UILabel>(popup, go, buttons[i] + "Label");
            }
        }
        return Prefab(popup.gameObject).GetComponent<BannerPopup>();
    }

    private static void OpenScene(params PopupController[] popups) {
        // The builder has to be registered before Load, because TestGame runs the entry for a
        // scene's name when sceneLoaded fires.
        TestGame.Scenes["Map"] = delegate { TestGame.PopupRoot(popups); };
        TestGame.Load("Map");
    }

    private static void OpenScene() {
        // The message popup, built with PopupType.Massage, is preloaded beside the shop popups
        // because the offline and too-few-gems tests read warnings from it.
        OpenScene(TestGame.MessagePopupPrefab(PopupType.Massage), FreeGemsPrefab(), ShopPrefab(), TransferPrefab(), DungeonPrefab());
    }

    private static string Text(GameObject root, string name) {
        return TestGame.Find(root, name).GetComponent<UILabel>().text;
    }

    private static string Message() {
        // Reads whichever MessagePopup is live; callers must make sure one is showing, or
        // FindObjectOfType returns null and the call fails.
        return Text(GameObject.FindObjectOfType<MessagePopup>().gameObject, "message");
    }

    private static string Music() {
        return Manager.Audio.SoundControl.BgmSound.name;
    }

    [Fact]
    public void FreeGemsOffersEachAvailableOfferWithItsOwnMusicAndTheBackKeyClosesIt() {
        TestGame.Start();
        OpenScene();
        // One video offer is made available, so the first opening should lay out exactly one
        // package.
        Muneris.Takeover.Takeovers.Available["video"] = 1;
        PopupController popup = Manager.PopupManager.ShowPopup(PopupType.FreeGems, null, null, null);
        FreeGemsPackage[] packages = popup.GetComponentsInChildren<FreeGemsPackage>();
        Assert.Single(packages);
        // A lone package sits at the centre, Vector3.forward being (0, 0, 1).
        Assert.Equal(Vector3.forward, packages[0].transform.localPosition);
        Assert.Equal("Watch a video", Text(packages[0].gameObject, "priceLabel"));
        // Half a second lets the 0.3 s show tween finish before the music is read.
        TestGame.Run(0.5f);
        Assert.Equal("FreeGems", Music());
        UICamera.Click(TestGame.Find(packages[0].gameObject, "purchaseBtn"));
        Assert.Contains("video", Muneris.Appevent.AppEvents.Reported);

        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(1f);
        // Unity's == reports a destroyed object as null, which is how the test sees that the popup
        // was closed and destroyed.
        Assert.True(popup == null);
        Assert.Equal("Default", Music());
        Assert.False(Manager.PopupManager.IsShowing);

        // The video entry from above is still set, so this second opening sees two offers, placed
        // at x = -200 and x = 200.
        Muneris.Takeover.Takeovers.Available["offerwall"] = 1;
        popup = Manager.PopupManager.ShowPopup(PopupType.FreeGems, null, null, null);
        packages = popup.GetComponentsInChildren<FreeGemsPackage>();
        Assert.Equal(2, packages.Length);
        Assert.Equal(-200f, packages[0].transform.localPosition.x, 3);
        Assert.Equal(200f, packages[1].transform.localPosition.x, 3);
        Assert.Equal("btn_otheroffer_new", TestGame.Find(packages[1].gameObject, "icon").GetComponent<UISprite>().spriteName);
    }

    [Fact]
    public void FreeGemsOfflineShowsNoOfferAndTheNoInternetMessageOnceUp() {
        TestGame.Start();
        OpenScene();
        Muneris.Takeover.Takeovers.Available["video"] = 1;
        // The video offer is available, yet with no reachability the popup should lay out nothing
        // and warn instead.
        Application.internetReachability = NetworkReachability.NotReachable;
        PopupController popup = Manager.PopupManager.ShowPopup(PopupType.FreeGems, null, null, null);
        Assert.Empty(popup.GetComponentsInChildren<FreeGemsPackage>());
        // The warning does not appear at once; it shows up only after the half-second run below.
        Assert.Null(GameObject.FindObjectOfType<MessagePopup>());
        TestGame.Run(0.5f);
        Assert.Equal("No internet connection. Please try again later.", Message());
    }

    [Fact]
    public void ShopShowsTheStoresPackagesOnACircleAndFreeCoinsOnlyWithAnOfferWall() {
        TestGame.Start();
        OpenScene();
        PopupController popup = Manager.PopupManager.ShowPopup(PopupType.Shop, null, null, null);
        ShopPackage[] packages = popup.GetComponentsInChildren<ShopPackage>();
        // Six packages on a circle of radius 200 sit 60 degrees apart: the first at the top (0,
        // 200), the second at x = 200 × sin 60° ≈ 173.2.
        Assert.Equal(6, packages.Length);
        Assert.Equal(new Vector3(0f, 200f, 1f), packages[0].transform.localPosition);
        Assert.Equal(173.2f, packages[1].transform.localPosition.x, 1);
        Assert.Equal("55", Text(packages[1].gameObject, "amountLabel"));
        Assert.Equal("4.99", Text(packages[1].gameObject, "priceLabel"));
        // With no offer wall available, the free-coins sprite and its collider are both expected
        // to be off.
        Assert.False(TestGame.Find(popup.gameObject, "freeCoinsBtn").GetComponent<UISprite>().enabled);
        Assert.False(TestGame.Find(popup.gameObject, "FreeCoins").GetComponent<Collider>().enabled);
        TestGame.Run(0.5f);
        Assert.Equal("Shop", Music());
        EngineHost.PressKey(KeyCode.Escape);
        TestGame.Run(1f);
        Assert.True(popup == null);
        Assert.Equal("Default", Music());
        Assert.False(Manager.PopupManager.IsShowing);

        Muneris.Takeover.Takeovers.Available["offerwall"] = 1;
        // CurrentStore is shared by every later test, so finally puts "Google" back even if
        // ShowPopup throws.
        Manager.CurrentStore = "Forgame";
        try {
            popup = Manager.PopupManager.ShowPopup(PopupType.Shop, null, null, null);
        } finally {
            Manager.CurrentStore = "Google";
        }
        // With this store and an offer wall, the shop is expected to show five packages, enable
        // free coins and shift CoinInfo to x = 30.
        Assert.Equal(5, popup.GetComponentsInChildren<ShopPackage>().Length);
        Assert.True(TestGame.Find(popup.gameObject, "freeCoinsBtn").GetComponent<UISprite>().enabled);
        Assert.Equal(30f, TestGame.Find(popup.gameObject, "CoinInfo").transform.localPosition.x);
        // SendMessage calls the handler by name, just as the free-coins button would.
        popup.gameObject.SendMessage("FreeGemPressed");
        Assert.Contains("offerwall", Muneris.Appevent.AppEvents.Reported);
    }

    [Fact]
    public void TransferTurnsGemsIntoCoinsWithMovingAndFadingLabels() {
        TestGame.Start();
        OpenScene();
        UserProfile hero = Manager.UserProfileManager.GetSelectedProfile();
        PopupController popup = Manager.PopupManager.ShowPopup(PopupType.Transfer, null, null, null);
        TransferPackage[] packages = popup.GetComponentsInChildren<TransferPackage>();
        // Four packages lie 90 degrees apart on radius 200: the first at (0, 200, 1), the second
        // at x = 200.
        Assert.Equal(4, packages.Length);
        Assert.Equal(new Vector3(0f, 200f, 1f), packages[0].transform.localPosition);
        Assert.Equal(200f, packages[1].transform.localPosition.x, 3);
        Assert.Equal("Gems to coins", Text(popup.gameObject, "title"));
        TestGame.Run(0.5f);

        // The second package turns 5 of the starting 10 gems into 550 coins, so 500 coins become
        // 1050.
        UICamera.Click(TestGame.Find(packages[1].gameObject, "transferBtn"));
        Assert.Equal(5, hero.Gems);
        Assert.Equal(1050, hero.Coins);
        UILabel coinEffect = TestGame.Find(popup.gameObject, "transferCoinEffect").GetComponent<UILabel>();
        Assert.Equal("+ 550", coinEffect.text);
        Assert.Equal("- 5", Text(popup.gameObject, "transferGemEffect"));
        // After 0.6 s the 0.5 s move has finished and the fade has started; after another 0.6 s
        // the label's alpha has reached 0.
        TestGame.Run(0.6f);
        Assert.Equal(new Vector3(0f, 50f, 0f), coinEffect.transform.localPosition);
        Assert.True(coinEffect.GetComponent<TweenColor>().enabled);
        TestGame.Run(0.6f);
        Assert.Equal(0f, coinEffect.color.a);
        GameObject wallet = TestGame.Find(popup.gameObject, "CoinInfo");
        Assert.Equal("1050", Text(wallet, "coinLabel"));
        Assert.Equal("5", Text(wallet, "gemLabel"));
    }

    [Fact]
    public void TransferWithTooFewGemsWarnsAndItsConfirmOpensFreeGems() {
        TestGame.Start();
        OpenScene();
        PopupController popup = Manager.PopupManager.ShowPopup(PopupType.Transfer, null, null, null);
        TestGame.Run(0.5f);
        // The fourth package costs more than the 10 gems held, so the gem count stays the same and
        // a warning opens.
        UICamera.Click(TestGame.Find(popup.GetComponentsInChildren<TransferPackage>()[3].gameObject, "transferBtn"));
        Assert.Equal(10, Manager.UserProfileManager.GetSelectedProfile().Gems);
        Assert.Equal("Get more gems?", Message());
        TestGame.Run(0.5f);
        // The warning's OK button is found by name anywhere in the scene; confirming it opens a
        // free-gems popup.
        UICamera.Click(GameObject.Find("okButton"));
        Assert.NotNull(Manager.PopupManager.GetPopupByType(PopupType.FreeGems));

        // GetGemsPressed closes the transfer popup and opens a second free-gems popup beside the
        // one opened through the warning, which makes two.
        popup.gameObject.SendMessage("GetGemsPressed");
        TestGame.Run(1f);
        Assert.True(popup == null);
        Assert.Equal(2, GameObject.FindObjectsOfType(typeof(FreeGemsPopup)).Length);
    }

    private static PopupController ShowDungeon(int dungeon, PopupController.PopupHandler handler) {
        // The definition is keyed by the Dungeon popup type's number and takes the attributes of
        // the dungeon config entry whose internal key is the dungeon number.
        Definition def = new Definition(((int)PopupType.Dungeon).ToString());
        def.AttributeMap = Manager.DungeonConfig.GetDefinitionByInternalKey(dungeon.ToString()).AttributeMap;
        def.Id = dungeon;
        PopupController popup = Manager.PopupManager.ShowPopup(handler, def);
        // Waits out the show tween, so callers can read and click at once.
        TestGame.Run(0.5f);
        return popup;
    }

    [Fact]
    public void ADungeonIsBoughtWithItsPriceWhenAffordableAndRefusedOtherwise() {
        TestGame.Start();
        OpenScene();
        List<PopupResponse> responses = new List<PopupResponse>();
        // Passing responses.Add as the handler records every response the popup sends back.
        PopupController popup = ShowDungeon(2, responses.Add);
        Assert.Equal("Frozen Pass", Text(popup.gameObject, "nameLabel"));
        Assert.Equal("A frozen pass held by the enemy.", Text(popup.gameObject, "descriptionLabel"));
        Assert.Equal("icon_dungeon2", TestGame.Find(popup.gameObject, "dungeonIcon").GetComponent<UISprite>().spriteName);
        Assert.Equal("300", Text(popup.gameObject, "priceLabel"));
        Assert.Equal("Open this land?", Text(popup.gameObject, "messageLabel"));
        UICamera.Click(TestGame.Find(popup.gameObject, "buyButton"));
        // Dungeon 2 costs 300, so the starting 500 coins drop to 200.
        Assert.Equal(200, Manager.UserProfileManager.GetSelectedProfile().Coins);
        Assert.Contains(PopupResponse.Confirm, responses);
        TestGame.Run(0.5f);

        // With 200 coins, fewer than the 300 price, the same dungeon shows a refusal, and its
        // disabled buy button leaves the coins unchanged.
        popup = ShowDungeon(2, null);
        Assert.Equal("Not enough coins to open this land.", Text(popup.gameObject, "messageLabel"));
        Assert.False(TestGame.Find(popup.gameObject, "buyButton").GetComponent<UIEnhancedImageButton>().enabled);
        UICamera.Click(TestGame.Find(popup.gameObject, "buyButton"));
        Assert.Equal(200, Manager.UserProfileManager.GetSelectedProfile().Coins);
        TestGame.Run(0.5f);

        // In a fresh profile dungeon 1 is already open, so the popup only acknowledges it and
        // hides the price.
        popup = ShowDungeon(1, null);
        Assert.Equal("This land is open.", Text(popup.gameObject, "messageLabel"));
        Assert.Equal("OK", Text(popup.gameObject, "buyButtonLabel"));
        Assert.False(TestGame.Find(popup.gameObject, "priceLabel").GetComponent<UILabel>().enabled);
    }

    [Fact]
    public void ABannerShowsItsDefinitionAndTheImageFromItsAddressAndAnswersItsButtons() {
        TestGame.Start();
        OpenScene(BannerPrefab());
        // A GUID in the name keeps files from different runs apart; only the texture's name is
        // checked below, not its content.
        string image = Path.Combine(Path.GetTempPath(), "banner-" + System.Guid.NewGuid() + ".png");
        File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71 });
        List<PopupResponse> responses = new List<PopupResponse>();
        Hashtable para = new Hashtable();
        para.Add("Title", "News");
        para.Add("Message", "A new land");
        para.Add("imgUrl", "file://" + image);
        para.Add("OKButtonVisible", "true");
        PopupController popup = Manager.PopupManager.ShowPopup(responses.Add, PopupTests.Message(para));
        TestGame.Run(0.5f);
        // The file is deleted once the half-second run has passed, after the popup has shown the
        // image from it.
        File.Delete(image);
        Assert.Equal("News", Text(popup.gameObject, "title"));
        Assert.Equal("A new land", Text(popup.gameObject, "message"));
        Assert.False(TestGame.Find(popup.gameObject, "backgound").GetComponent<UISlicedSprite>().enabled);
        Assert.Equal("file://" + image, TestGame.Find(popup.gameObject, "bannerImg").GetComponent<UITexture>().material.mainTexture.name);
        UICamera.Click(TestGame.Find(popup.gameObject, "closeButton"));
        TestGame.Run(0.5f);

        para = new Hashtable();
        para.Add("Title", "Sale");
        para.Add("OKButtonLabel", "Go");
        para.Add("CancelButtonLabel", "Later");
        // This opening gives button labels but no image, and goes to the Massage popup type with
        // the same handler.
        popup = Manager.PopupManager.ShowPopup(PopupType.Massage, responses.Add, null, PopupTests.Message(para));
        TestGame.Run(0.5f);
        Assert.Equal(new Vector3(75f, -168f, 0f), TestGame.Find(popup.gameObject, "okButton").transform.localPosition);
        // The close button is inactive here, so clicking it adds nothing; the responses that
        // follow come from CancelPressed and then from the OK button on a new popup.
        Assert.False(TestGame.Find(popup.gameObject, "closeButton").activeSelf);
        UICamera.Click(TestGame.Find(popup.gameObject, "closeButton"));
        popup.CancelPressed();
        TestGame.Run(0.5f);
        popup = Manager.PopupManager.ShowPopup(PopupType.Massage, responses.Add, null, PopupTests.Message(para));
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(popup.gameObject, "okButton"));
        // The filter keeps only responses ordered at or below Close and drops any others the
        // handler got, leaving Close from the banner, then Cancel, then Confirm.
        Assert.Equal(new PopupResponse[] { PopupResponse.Close, PopupResponse.Cancel, PopupResponse.Confirm },
            responses.FindAll(delegate(PopupResponse r) { return r <= PopupResponse.Close; }).ToArray());
    }
}
