/*
 * Panel groups under PanelManager, the screen fades, and the button event dispatcher.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PanelTests {
    /// <summary>
    /// Records each callback it receives by name, so the fade test can count them.
    /// </summary>
    public class Receiver : MonoBehaviour {
        public List<string> calls = new List<string>();

        public void Done() {
            calls.Add("Done");
        }
    }

    /// <summary>
    /// Builds a panel group with a UIPanel child and a collider child, so its visibility, panel and
    /// collider states can be checked.
    /// </summary>
    private static UIPanelGroup Group(string name) {
        GameObject go = new GameObject(name);
        ManagerPrefab.Child(go, "Panel").AddComponent<UIPanel>();
        ManagerPrefab.Child(go, "Button").AddComponent<BoxCollider>();
        return go.AddComponent<UIPanelGroup>();
    }

    [Fact]
    public void PanelsStackAndTheOneBelowComesBack() {
        TestGame.Start();
        UIPanelGroup shop = null, info = null;
        TestGame.Scenes["Upgrade"] = delegate { shop = Group("Shop"); info = Group("Info"); };
        TestGame.Load("Upgrade");
        PanelManager panels = Manager.PanelManager;

        // Each group shown goes 5 units further toward negative z and the screen plane sits 0.5
        // behind it: the second, Info, is at -10 with the plane at -9.5.
        panels.ShowPanel("Shop");
        panels.ShowPanel("Info");
        Assert.True(info.Visible && info.GetComponentInChildren<UIPanel>().enabled && info.GetComponentInChildren<Collider>().enabled);
        Assert.Equal(-10f, info.transform.localPosition.z);
        Assert.Equal(-9.5f, panels.ScreenPlaneClone.transform.position.z);

        // Closing the top group hides it and brings back Shop at -5, with the plane moved to -4.5
        // and still active.
        panels.CloseLastPanel();
        Assert.False(info.Visible || info.GetComponentInChildren<UIPanel>().enabled);
        Assert.True(shop.Visible);
        Assert.Equal(-5f, shop.transform.localPosition.z);
        Assert.Equal(-4.5f, panels.ScreenPlaneClone.transform.position.z);
        Assert.True(panels.ScreenPlaneClone.activeSelf);

        // ClosePanel disables Shop's collider; the next CloseLastPanel leaves nothing stacked, so
        // the plane is deactivated.
        panels.ClosePanel("Shop");
        Assert.False(shop.GetComponentInChildren<Collider>().enabled);
        panels.CloseLastPanel();
        Assert.False(panels.ScreenPlaneClone.activeSelf);

        // EnablePanel and DisablePanel switch the group's collider on and off directly.
        shop.EnablePanel();
        Assert.True(shop.GetComponentInChildren<Collider>().enabled);
        shop.DisablePanel();
        Assert.False(shop.GetComponentInChildren<Collider>().enabled);
    }

    [Fact]
    public void FadesCallBackByNameAndASecondFadeWaits() {
        TestGame.Start();
        Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
        // The FadeOut is requested while FadeIn is still running; 0.25 seconds in, the tween still
        // heads to alpha 1 with the plane active.
        Manager.PanelManager.FadeIn(receiver.gameObject, "Done");
        Manager.PanelManager.FadeOut(receiver.gameObject, "Done");
        TestGame.Run(0.25f);
        Assert.True(Manager.PanelManager.TweenAlpha.to == 1f && Manager.PanelManager.ScreenPlaneClone.activeSelf);
        TestGame.Run(0.5f);
        // By 0.75 seconds only one "Done" has arrived, so the FadeOut did not complete alongside
        // the FadeIn.
        Assert.Single(receiver.calls);

        // After another FadeOut and 0.75 seconds the count is 2 and the tween targets alpha 0.
        Manager.PanelManager.FadeOut(receiver.gameObject, "Done");
        TestGame.Run(0.75f);
        Assert.Equal(2, receiver.calls.Count);
        Assert.Equal(0f, Manager.PanelManager.TweenAlpha.to);
    }

    [Fact]
    public void DispatcherTurnsMessagesIntoEventsWhileEnabled() {
        TestGame.Start();
        List<string> events = new List<string>();
        GameObject button = new GameObject("Button");
        button.AddComponent<BoxCollider>();
        UIButtonEventDispatcher dispatcher = button.AddComponent<UIButtonEventDispatcher>();
        dispatcher.ClickHandler += delegate(GameObject sender) { events.Add("Click " + sender.name); };
        dispatcher.PressHandler += delegate(GameObject sender) { events.Add("Press"); };
        dispatcher.ReleaseHandler += delegate(GameObject sender) { events.Add("Release"); };
        dispatcher.MouseOverHandler += delegate(GameObject sender) { events.Add("Over"); };
        dispatcher.MouseOutHandler += delegate(GameObject sender) { events.Add("Out"); };
        dispatcher.DoubleClickHandler += delegate(GameObject sender) { events.Add("Double"); };
        TestGame.Run(0.1f);

        // A click yields Press, Release and Click in that order, hover true yields Over, and a
        // double click yields Double.
        UICamera.Click(button);
        button.SendMessage("OnHover", true);
        button.SendMessage("OnDoubleClick");
        // While disabled, the click adds no Press, Release or Click; the only event that follows
        // is Out.
        dispatcher.enabled = false;
        UICamera.Click(button);
        dispatcher.enabled = true;
        Assert.Equal(new string[] { "Press", "Release", "Click Button", "Over", "Double", "Out" }, events.ToArray());
    }
}
