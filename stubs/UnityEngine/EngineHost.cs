// Host-only (not a Unity API): what the start program and the tests use to drive the engine stand-in — frame steps, key presses, prefabs, reset.
namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Runs one frame of dt seconds: time advances; pending scene loads are carried out; pending Starts;
        /// FixedUpdate; Update; coroutines; LateUpdate; WaitForEndOfFrame coroutines; the frame's destroys.
        /// </summary>
        public static void Step(float dt)
        {
            Engine.Step(dt);
        }

        /// <summary>The key is down (GetKeyDown) during the next step, and up (GetKeyUp) during the one after.</summary>
        public static void PressKey(KeyCode key)
        {
            Input.Press(key);
        }

        /// <summary>
        /// Turns the object and everything under it into an asset (a prefab): out of the scene (not found,
        /// never sent messages, not destroyed by scene loads), its root made active without any message.
        /// Build it inactive (SetActive(false) first) so that no Awake runs before.
        /// </summary>
        public static void MakePrefab(GameObject go)
        {
            if (go == null) return;
            Transform t = go.m_Transform;
            if (t.m_Parent != null)
            {
                t.m_Parent.m_Children.Remove(t);
                t.m_Parent = null;
            }
            Engine.MakeAssetTree(go);
            go.m_ActiveSelf = true;
        }

        /// <summary>Makes the object an asset (MakePrefab for a game object) that Resources.Load(path) returns.</summary>
        public static void RegisterPrefab(string path, Object asset)
        {
            GameObject go = asset as GameObject;
            if (go != null && !go.m_IsAsset) MakePrefab(go);
            Resources.Register(path, asset);
        }

        /// <summary>
        /// For tests: every object (scene and assets) is dropped and reads as destroyed, with no message; registered
        /// prefabs, pending loads and destroys, keys, time and frame counts, the active scene (empty name),
        /// sceneLoaded handlers, reachability and the random generator go back to their start; PlayerPrefs are read
        /// again from their file (PLAYERPREFS_PATH) on next use.
        /// </summary>
        public static void Reset()
        {
            Engine.Reset();
        }
    }
}
