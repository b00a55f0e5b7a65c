// Stand-in for Unity's GameObject: a named node of the scene that holds a Transform and other components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal bool m_DontDestroy;

        public GameObject(string name)
        {
            m_Name = name;
            m_Transform = new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            Engine.sceneObjects.Add(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        // ---- Active state ----

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = m_Transform;
                while (t != null)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                    t = t.m_Parent;
                }
                return true;
            }
        }

        /// <summary>
        /// Activating sends Awake (first time) and OnEnable to the behaviours that become active,
        /// parent before children; deactivating sends OnDisable and stops their coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was == now || m_IsAsset || m_Destroyed) return;
            if (now) Engine.ActivateTree(this);
            else Engine.DeactivateTree(this);
        }

        /// <summary>The old API: sets this object and every object under it active or inactive.</summary>
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform child in m_Transform)
            {
                child.gameObject.SetActiveRecursively(state);
            }
            SetActive(state);
        }

        // ---- Components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)Engine.AddComponent(this, typeof(T));
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (type.IsInstanceOfType(m_Components[i])) return m_Components[i];
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return Engine.Cast<T>(GetComponents(typeof(T)));
        }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            for (int i = 0; i < m_Components.Count; i++)
            {
                if (type.IsInstanceOfType(m_Components[i])) found.Add(m_Components[i]);
            }
            return found.ToArray();
        }

        /// <summary>Depth first, this object first; only objects active in the hierarchy.</summary>
        public T GetComponentInChildren<T>()
        {
            return (T)(object)GetComponentInChildren(typeof(T), false);
        }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Engine.CollectInChildren(this, type, includeInactive, found, true);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>Depth first, this object first; inactive objects only when includeInactive.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return Engine.Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Engine.CollectInChildren(this, type, includeInactive, found, false);
            return found.ToArray();
        }

        // ---- Messages ----

        /// <summary>Calls the named method (any access, none or one argument) on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver, 0);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver, 0);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, value, options, 0);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, null, options, 0);
        }

        /// <summary>Like SendMessage, on this object and its active children.</summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Engine.SendMessage(this, methodName, parameter, options, 1);
        }

        // ---- Find ----

        /// <summary>
        /// The first active scene object with this name (a name with '/' is a path of names down the hierarchy).
        /// </summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            GameObject[] objects = Engine.sceneObjects.ToArray();
            if (name.IndexOf('/') < 0)
            {
                for (int i = 0; i < objects.Length; i++)
                {
                    GameObject go = objects[i];
                    if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy) return go;
                }
                return null;
            }
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            string rest = string.Join("/", parts, 1, parts.Length - 1);
            for (int i = 0; i < objects.Length; i++)
            {
                GameObject go = objects[i];
                if (go.m_Destroyed || go.m_Name != parts[0]) continue;
                if (fromRoot && go.m_Transform.m_Parent != null) continue;
                Transform t = rest.Length > 0 ? go.m_Transform.Find(rest) : go.m_Transform;
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
    }
}
