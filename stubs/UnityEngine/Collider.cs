// Stand-in for Unity's Collider and BoxCollider: only the enabled switch (no physics).
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_ColliderEnabled = true;

        public bool enabled
        {
            get { return m_ColliderEnabled; }
            set { m_ColliderEnabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
    }
}
