// Stand-in for Unity's UnityEngine.SceneManagement: Scene, LoadSceneMode and SceneManager. Scenes have no files: a load empties the scene and the host fills it from sceneLoaded.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal int m_Handle;
        internal string m_Name;

        internal Scene(int handle, string name)
        {
            m_Handle = handle;
            m_Name = name;
        }

        public string name
        {
            get { return m_Name == null ? "" : m_Name; }
        }

        public override bool Equals(object other)
        {
            return other is Scene && ((Scene)other).m_Handle == m_Handle;
        }

        public override int GetHashCode()
        {
            return m_Handle;
        }
    }

    public static class SceneManager
    {
        class PendingLoad
        {
            public string name;
            public AsyncOperation operation;
        }

        internal static Scene activeScene;
        static int nextHandle = 1;
        static Dictionary<string, int> buildIndices = new Dictionary<string, int>();
        static List<PendingLoad> pending = new List<PendingLoad>();

        /// <summary>
        /// Raised during a load, once the old scene's objects are gone and the new scene is active:
        /// the host's hook to create the scene's objects.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        /// <summary>Queues the load; it is carried out at the start of the next frame step.</summary>
        public static void LoadScene(string sceneName)
        {
            Queue(sceneName);
        }

        /// <summary>Like LoadScene; the operation's isDone turns true when the load has been carried out.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Queue(sceneName);
        }

        static AsyncOperation Queue(string sceneName)
        {
            PendingLoad p = new PendingLoad();
            p.name = sceneName;
            p.operation = new AsyncOperation(false);
            pending.Add(p);
            return p.operation;
        }

        internal static void RunPendingLoads()
        {
            // Loads queued while these run (for instance from an Awake) wait for the next step.
            PendingLoad[] loads = pending.ToArray();
            pending.Clear();
            for (int i = 0; i < loads.Length; i++) Load(loads[i]);
        }

        static void Load(PendingLoad p)
        {
            GameObject[] survivors = Engine.UnloadScene();
            int index;
            if (!buildIndices.TryGetValue(p.name, out index))
            {
                index = buildIndices.Count;
                buildIndices[p.name] = index;
            }
            activeScene = new Scene(nextHandle++, p.name);
            UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
            if (handler != null) handler(activeScene, LoadSceneMode.Single);
            p.operation.Complete();
            Engine.SendLevelWasLoaded(survivors, index);
        }

        internal static void ResetAll()
        {
            activeScene = new Scene();
            buildIndices.Clear();
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
