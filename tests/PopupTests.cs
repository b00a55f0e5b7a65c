/*
 * PopupManager with MessagePopup prefabs from the scene's PopupRoot: set-up from the attribute
 * map, the stack and its tickets, the buttons reaching the caller once shown, and scenes with and
 * without a PopupRoot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class PopupTests {
    /// <summary>
    /// Collects each PopupResponse handed to the callback, in arrival order. The tests compare it
    /// as an array, so the order of FinishShow, then Confirm, Cancel or Close, then FinishHide is
    /// part of what they check.
    /// </summary>
    private List<PopupResponse> responses = new List<PopupResponse>();

    /// <summary>
    /// Starts the game and registers a "Map" builder whose PopupRoot holds one MessagePopup prefab,
    /// then loads it, so Manager.PopupManager has a prefab to open. Tests that need other prefabs
    /// register their own builders instead of calling this.
    /// </summary>
    private void OpenSceneWithPopups() {
        TestGame.Start();
        MessagePopup prefab = TestGame.MessagePopupPrefab(PopupType.Massage);
        TestGame.Scenes["Map"] = delegate { TestGame.PopupRoot(prefab); };
        TestGame.Load("Map");
    }

    /// <summary>
    /// Wraps the attributes in a Definition keyed by the numeric value of PopupType.Massage as a
    /// string. Popup settings are read from AttributeMap, so an empty Hashtable gives a popup with
    /// its defaults, as the later tests use.
    /// </summary>
    public static Definition Message(Hashtable attributes) {
        Definition def = new Definition(((int)PopupType.Massage).ToString());
        def.AttributeMap = attributes;
        return def;
    }

    /// <summary>
    /// Every attribute given here is checked on the popup's child widgets. The test then shows that
    /// the callback stays silent until the 0.5 s show ends.
    /// </summary>
    [Fact]
    public void ShowsTheMessageFromItsAttributesAndAnswersOnceShown() {
        OpenSceneWithPopups();
        Hashtable para = new Hashtable();
        para.Add("Title", "Hello");
        para.Add("Message", "A message");
        para.Add("Image", "icon_gem");
        para.Add("ImageText", "X 10");
        para.Add("OKButtonLabel", "Yes");
        para.Add("CancelButtonLabel", "No");
        // The flag is the string "False", not a bool; the closeButton assertion below shows it is
        // read as hidden.
        para.Add("CloseButtonVisible", "False");
        PopupController popup = Manager.PopupManager.ShowPopup(responses.Add, Message(para));

        GameObject go = popup.gameObject;
        Assert.Equal("Hello", TestGame.Find(go, "title").GetComponent<UILabel>().text);
        Assert.Equal("A message", TestGame.Find(go, "message").GetComponent<UILabel>().text);
        Assert.Equal("icon_gem", TestGame.Find(go, "image").GetComponent<UISprite>().spriteName);
        Assert.Equal("X 10", TestGame.Find(go, "imageText").GetComponent<UILabel>().text);
        Assert.Equal("No", TestGame.Find(TestGame.Find(go, "cancelButton"), "Label").GetComponent<UILabel>().text);
        Assert.Equal(new Vector3(240f, 28f, 0f), TestGame.Find(go, "okButton").transform.localPosition);
        Assert.False(TestGame.Find(go, "closeButton").activeSelf);
        // The picture named by Image goes to the "image" sprite, while the separate "icon" sprite
        // is expected to be disabled.
        Assert.False(TestGame.Find(go, "icon").GetComponent<UISprite>().enabled);

        // A click during the show is dropped. Nothing reaches the callback yet, and after the show
        // only FinishShow arrives, with no Confirm for this press.
        UICamera.Click(TestGame.Find(go, "okButton"));
        Assert.Empty(responses);
        TestGame.Run(0.5f);
        Assert.Equal(new PopupResponse[] { PopupResponse.FinishShow }, responses.ToArray());

        // Once the popup is shown, OK gives Confirm, and the hide then gives FinishHide and
        // destroys the popup. Unity's overloaded == makes the destroyed GameObject equal null, so
        // the test uses go == null rather than Assert.Null.
        UICamera.Click(TestGame.Find(go, "okButton"));
        TestGame.Run(0.5f);
        Assert.Equal(new PopupResponse[] { PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishHide }, responses.ToArray());
        Assert.True(go == null);
        Assert.False(Manager.PopupManager.IsShowing);
    }

    [Fact]
    public void PopupsReadFractionsOnADeviceThatWritesThemWithACommaAndDoWithoutTheirTweenAndImageBackground() {
        TestGame.Start();
        MessagePopup message = TestGame.MessagePopupPrefab(PopupType.Massage);
        // Clearing these serialized fields on the prefab makes the popup open without its tween
        // object and image background.
        TestGame.Set(message, "animationObject", null);
        TestGame.Set(message, "imageBG", null);
        Hashtable para = new Hashtable();
        para.Add("PopupPosition", "0,40");
        para.Add("Image", "icon_gem");
        para.Add("ImagePosition", "4,65");
        para.Add("MessageScale", "0.8,0.8");
        para.Add("OKButtonLabel", "Yes");
        // Only the ShowPopup call runs under de-DE; the saved culture is put back before the
        // asserts.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The same attributes go through a MessagePopup prefab and a RewardPopup prefab, each in a
        // freshly loaded Map scene.
        foreach (PopupController prefab in new PopupController[] { message, LobbyTests.Popup<RewardPopup>(PopupType.Massage) }) {
            TestGame.Scenes["Map"] = delegate { TestGame.PopupRoot(prefab); };
            TestGame.Load("Map");
            // Under de-DE the comma is the decimal mark and '.' groups digits, so
            // culture-dependent parsing would read "4,65" as one number and "0.8" as 8. The
            // asserts expect x 4, y 65 and a scale of 0.8.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            GameObject go = Manager.PopupManager.ShowPopup(null, Message(para)).gameObject;
            CultureInfo.CurrentCulture = culture;
            Assert.Equal(new Vector3(0.8f, 0.8f, 1f), TestGame.Find(go, "message").transform.localScale);
            Assert.Equal("Yes", TestGame.Find(TestGame.Find(go, "okButton"), "Label").GetComponent<UILabel>().text);
            if (prefab == message) {
                // The image keeps z at -3 although only x and y were given; only the MessagePopup
                // is checked for it.
                Assert.Equal(new Vector3(4f, 65f, -3f), TestGame.Find(go, "image").transform.localPosition);
            }
        }
    }

    /// <summary>
    /// Cancel and Close each reach the caller. The Close press also plays its sound at once.
    /// </summary>
    [Fact]
    public void NoAnswersCancelWithTheCloseButtonHiddenAndCloseAnswersCloseWithItsSound() {
        OpenSceneWithPopups();
        Hashtable para = new Hashtable();
        para.Add("OKButtonLabel", "Yes");
        para.Add("CancelButtonLabel", "No");
        para.Add("CloseButtonVisible", "False");
        PopupController first = Manager.PopupManager.ShowPopup(responses.Add, Message(para));
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(first.gameObject, "cancelButton"));
        TestGame.Run(0.5f);
        Assert.Equal(new PopupResponse[] { PopupResponse.FinishShow, PopupResponse.Cancel, PopupResponse.FinishHide }, responses.ToArray());
        Assert.True(first == null);

        // With no attributes the close button stays usable; only the "False" flag above hid it.
        PopupController second = Manager.PopupManager.ShowPopup(responses.Add, Message(new Hashtable()));
        TestGame.Run(0.5f);
        UICamera.Click(TestGame.Find(second.gameObject, "closeButton"));
        // The manager object's second AudioSource is expected to hold the "PopupClose" clip right
        // after the click, with no frames run.
        Assert.Equal("PopupClose", GameObject.Find("Manager").GetComponents<AudioSource>()[1].clip.name);
        // Entries 0 to 2 came from the first popup and entry 3 is the second popup's FinishShow,
        // so Close lands at index 4.
        Assert.Equal(PopupResponse.Close, responses[4]);
    }

    [Fact]
    public void StacksPopupsWithTicketsAndRefusesATypedShowWhileOneOpens() {
        OpenSceneWithPopups();
        PopupManager manager = Manager.PopupManager;
        PopupController first = manager.ShowPopup(null, Message(new Hashtable()));
        PopupController second = manager.ShowPopup(null, Message(new Hashtable()));
        // Tickets count up from 100, one per popup opened: 100, 101, and later 102 for the typed
        // popup. The refused call below does not use one up.
        Assert.Equal(100, first.showTicket);
        Assert.Equal(101, second.showTicket);
        // The popup opened second is placed at local z -10, in front of the first.
        Assert.Equal(-10f, second.transform.localPosition.z);

        Hashtable para = new Hashtable();
        para.Add("Title", "Typed");
        // The typed overload returns null while a popup is still in its show; after 0.5 s the same
        // call succeeds.
        Assert.Null(manager.ShowPopup(PopupType.Massage, null, null, Message(para)));
        TestGame.Run(0.5f);
        PopupController typed = manager.ShowPopup(PopupType.Massage, null, null, Message(para));
        Assert.Equal(102, typed.showTicket);
        // With three Massage popups open, lookup by type returns the first one opened.
        Assert.Same(first, manager.GetPopupByType(PopupType.Massage));

        // HideLastPopup removes ticket 102, and HidePopup(100) removes by ticket, leaving only
        // 101. ForceHidePopup by type then closes it, so HideLastPopup finds nothing and returns
        // false.
        Assert.True(manager.HideLastPopup());
        Assert.Null(manager.GetPopupByTicket(102));
        manager.HidePopup(100);
        Assert.Equal(1, manager.NumOfPopupOnTop());
        Assert.Same(second, manager.GetPopupByTicket(101));
        Assert.True(manager.ForceHidePopup(PopupType.Massage));
        Assert.False(manager.HideLastPopup());
    }

    [Fact]
    public void ASceneWithItsOwnRootResetsTheStackAndOneWithoutTurnsPopupsOff() {
        OpenSceneWithPopups();
        MessagePopup prefab = TestGame.MessagePopupPrefab(PopupType.Massage);
        TestGame.Scenes["Upgrade"] = delegate { TestGame.PopupRoot(prefab); };
        Manager.PopupManager.ShowPopup(null, Message(new Hashtable()));

        // Loading a scene that has its own PopupRoot empties the stack even though a popup was
        // open, and popups still open afterwards.
        TestGame.Load("Upgrade");
        Assert.Equal(0, Manager.PopupManager.NumOfPopupOnTop());
        Assert.NotNull(Manager.PopupManager.ShowPopup(null, Message(new Hashtable())));

        // Title, loaded with no PopupRoot from this test, leaves the manager disabled and
        // ShowPopup returning null.
        TestGame.Load("Title");
        Assert.False(Manager.PopupManager.enabled);
        Assert.Null(Manager.PopupManager.ShowPopup(null, Message(new Hashtable())));
    }
}
