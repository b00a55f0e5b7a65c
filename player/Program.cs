/*
 * Starts the game as the engine would: registers the Manager prefab, opens InitScene holding an
 * instance of it named Manager, and runs frames until the title scene is up and its fade has
 * ended. The log goes to standard output.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program {
    public const float FrameTime = 1f / 30f;

    public static void Main() {
        Start();
        Debug.Log("Started: " + SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Also used by the tests. Returns once Title is active and no fade is running.
    /// </summary>
    public static void Start() {
        ManagerPrefab.Register();
        SceneManager.sceneLoaded += delegate(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode) {
            if (scene.name == "InitScene") {
                Object.Instantiate(Resources.Load(ManagerPrefab.Path)).name = "Manager";
            }
        };
        SceneManager.LoadScene("InitScene");
        for (int frame = 0; frame < 300; frame++) {
            EngineHost.Step(FrameTime);
            if (SceneManager.GetActiveScene().name == "Title" && !Manager.PanelManager.TweenAlpha.enabled) {
                return;
            }
        }
        throw new System.Exception("The title scene did not open.");
    }
}
