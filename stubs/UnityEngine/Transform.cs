// Stand-in for Unity's Transform: parent, ordered children, and local/world position, rotation and scale (world position = parent's position + local position).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform()
        {
        }

        // ---- Hierarchy ----

        /// <summary>Setting the parent keeps the local values (see SetParent to keep the world position).</summary>
        public Transform parent
        {
            get { return m_Parent; }
            // Unity's parent setter keeps the world position, rotation and scale, as
            // SetParent(value, true) does. This stub keeps the local values instead.
            set { SetParent(value, false); }
        }

        /// <summary>With worldPositionStays the world position and rotation are kept, otherwise the local ones.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            if ((object)parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own children: " + name);
                return;
            }
            GameObject go = m_GameObject;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            bool wasActive = go.activeInHierarchy;

            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                go.m_DontDestroy = false;
                if (parent.m_GameObject.m_IsAsset && !go.m_IsAsset) Engine.MakeAssetTree(go);
            }
            if (worldPositionStays)
            {
                // Only position and rotation are restored to their world values. Unity also
                // adjusts localScale so that the world scale is kept.
                position = worldPosition;
                rotation = worldRotation;
            }

            bool nowActive = go.activeInHierarchy;
            if (wasActive != nowActive && !go.m_IsAsset && !go.m_Destroyed)
            {
                if (nowActive) Engine.ActivateTree(go);
                else Engine.DeactivateTree(go);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            return m_Children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if ((object)t == (object)parent) return true;
            }
            return false;
        }

        /// <summary>A direct child by name (inactive ones too); "a/b" walks down a path of names.</summary>
        public Transform Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Split('/');
            Transform current = this;
            for (int p = 0; p < parts.Length; p++)
            {
                if (parts[p].Length == 0) continue;
                Transform next = null;
                for (int i = 0; i < current.m_Children.Count; i++)
                {
                    if (current.m_Children[i].m_GameObject.m_Name == parts[p])
                    {
                        next = current.m_Children[i];
                        break;
                    }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        /// <summary>Iterates over a snapshot of the direct children.</summary>
        public IEnumerator GetEnumerator()
        {
            return m_Children.ToArray().GetEnumerator();
        }

        // ---- Position, rotation, scale ----

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Vector3 position
        {
            // World position here is just the parent's position plus the local one. Unity also
            // applies the parent's rotation and scale to the local position.
            get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
            set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }
    }
}
