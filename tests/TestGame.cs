/*
 * Starts the game for a test as the player does, on a PlayerPrefs file of its own, and builds what
 * scenes and prefabs would hold: objects put into a scene when it loads, and the message popup
 * prefab with its widgets and buttons. Private serialized fields are set as the inspector would.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame {
    /// <summary>What each scene holds, by scene name; put into the scene when it loads.</summary>
    public static Dictionary<string, Action> Scenes;

    public static void Start() {
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
        Restart();
    }

    /// <summary>A later launch on the same saved data.</summary>
    public static void Restart() {
        EngineHost.Reset();
        Muneris.Callbacks.Clear();
        Muneris.Appevent.AppEvents.Reported.Clear();
        Muneris.Takeover.Takeovers.Available.Clear();
        ExitGames.Client.Photon.LoadBalancing.LoopbackServer.Reset();
        typeof(Manager).GetField("photonNetworkManager", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes = new Dictionary<string, Action>();
        SceneManager.sceneLoaded += delegate(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode) {
            Action build;
            if (Scenes.TryGetValue(scene.name, out build)) {
                build();
            }
        };
        Program.Start();
    }

    /// <summary>The game's network client and the rival's in one two-player room, which the game hosts or joins.</summary>
    public static void Versus(ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient rival, bool host) {
        rival.ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", "Rival");
        Manager.PhotonNetworkManager.ConnectToMaster("YOUR_PHOTON_APP_ID", "1.0", "Me");
        Run(0.1f);
        rival.Service();
        if (host) {
            Manager.PhotonNetworkManager.OpCreateRoom("Versus", true, true, 2, new Hashtable(), new string[0]);
            Run(0.1f);
            rival.OpJoinRoom("Versus");
        } else {
            rival.OpCreateRoom("Versus", true, true, 2, new Hashtable(), new string[0]);
            rival.Service();
            Manager.PhotonNetworkManager.JoinRoom("Versus");
        }
        Run(0.1f);
        rival.Service();
    }

    public static void Run(float seconds) {
        for (float t = 0f; t < seconds; t += Program.FrameTime) {
            EngineHost.Step(Program.FrameTime);
        }
    }

    /// <summary>On the scene, Escape closes an open popup first; the next Escape leaves for the scene to.</summary>
    public static void EscapeClosesAPopupThenLeaves(string scene, string to) {
        Manager.PopupManager.ShowPopup(null, PopupTests.Message(new Hashtable()));
        EngineHost.PressKey(KeyCode.Escape);
        Run(1f);
        Xunit.Assert.False(Manager.PopupManager.IsShowing);
        Xunit.Assert.Equal(scene, SceneManager.GetActiveScene().name);
        EngineHost.PressKey(KeyCode.Escape);
        Run(2f);
        Xunit.Assert.Equal(to, SceneManager.GetActiveScene().name);
    }

    /// <summary>What the game logs while the action runs.</summary>
    public static string Logged(Action action) {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        action();
        Console.SetOut(console);
        return log.ToString();
    }

    /// <summary>Loads a scene at once, as the game's direct loads do, and waits for its fade.</summary>
    public static void Load(string sceneName) {
        SceneManager.LoadScene(sceneName);
        Run(1f);
    }

    /// <summary>A scene object named PopupRoot that preloads the given popup prefabs.</summary>
    public static void PopupRoot(params PopupController[] popups) {
        new GameObject("PopupRoot").AddComponent<PopupRoot>().preloadPopupList = popups;
    }

    /// <summary>
    /// A popup prefab's inactive root with its panel and screen plane, and its body, whose bounce
    /// tween shows and hides it.
    /// </summary>
    public static GameObject PopupBody<T>(string name, out T popup) where T : PopupController {
        GameObject root = new GameObject(name);
        root.SetActive(false);
        root.AddComponent<UIPanel>();
        popup = root.AddComponent<T>();
        Set(popup, "screenPlane", Widget<UISprite>(root, "ScreenPlane"));
        GameObject body = ManagerPrefab.Child(root, "Body");
        TweenScaleWithBounce tween = body.AddComponent<TweenScaleWithBounce>();
        tween.from = Vector3.zero;
        tween.duration = 0.3f;
        tween.enabled = false;
        Set(popup, "animationObject", tween);
        return body;
    }

    public static MessagePopup MessagePopupPrefab(PopupType type) {
        MessagePopup popup;
        GameObject body = PopupBody("MessagePopup", out popup);
        Set(popup, "popupType", type);
        foreach (string sprite in new string[] { "icon", "image", "imageBG", "banner" }) {
            Set(popup, sprite, Widget<UISprite>(body, sprite));
        }
        Set(popup, "title", Widget<UILabel>(ManagerPrefab.Child(body, "TitleBar"), "title"));
        foreach (string label in new string[] { "message", "imageText", "bannerText" }) {
            Set(popup, label, Widget<UILabel>(body, label));
        }
        Button<PopupConfirm>(body, popup, "okButton", "okButtonLabel");
        Button<PopupCancel>(body, popup, "cancelButton", "cancelButtonLabel");
        Button<PopupClose>(body, popup, "closeButton", null);
        EngineHost.MakePrefab(popup.gameObject);
        return popup;
    }

    public static void Button<T>(GameObject parent, PopupController popup, string name, string labelField) where T : MonoBehaviour {
        GameObject go = ManagerPrefab.Child(parent, name);
        go.AddComponent<BoxCollider>();
        UIImageButton button = go.AddComponent<UIImageButton>();
        button.target = go.AddComponent<UISprite>();
        Set(go.AddComponent<T>(), "popController", popup);
        if (labelField != null) {
            Set(popup, labelField, Widget<UILabel>(go, "Label"));
        }
        Set(popup, name, button);
    }

    /// <summary>A clickable button on a new child, whose clicks come out as dispatcher events.</summary>
    public static GameObject DispatcherButton(GameObject parent, string name) {
        GameObject go = ManagerPrefab.Child(parent, name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<UIButtonEventDispatcher>();
        return go;
    }

    /// <summary>A widget on a new child; a label gets the font prefab that labels use.</summary>
    public static T Widget<T>(GameObject parent, string name) where T : Component {
        T widget = ManagerPrefab.Child(parent, name).AddComponent<T>();
        UILabel label = widget as UILabel;
        if (label != null) {
            GameObject font = new GameObject("ThorTxt_Small_en");
            font.SetActive(false);
            label.font = font.AddComponent<UIFont>();
            EngineHost.MakePrefab(font);
        }
        return widget;
    }

    /// <summary>The object named name under root, at any depth.</summary>
    public static GameObject Find(GameObject root, string name) {
        foreach (Transform t in root.GetComponentsInChildren<Transform>(true)) {
            if (t.name == name) {
                return t.gameObject;
            }
        }
        return null;
    }

    public static void Set(object target, string field, object value) {
        Field(target.GetType(), field).SetValue(target, value);
    }

    public static T Get<T>(object target, string field) {
        return (T)Field(target.GetType(), field).GetValue(target);
    }

    private static FieldInfo Field(Type type, string name) {
        for (; type != null; type = type.BaseType) {
            FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null) {
                return field;
            }
        }
        throw new MissingFieldException(name);
    }
}
