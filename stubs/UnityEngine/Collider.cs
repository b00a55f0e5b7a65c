// Stand-in for Unity's Collider and BoxCollider: only the enabled switch and the box's shape (no physics).
namespace UnityEngine
{
    public class Collider : Component
    {
        bool m_ColliderEnabled = true;

        public bool isTrigger;

        public bool enabled
        {
            get { return m_ColliderEnabled; }
            set { m_ColliderEnabled = value; }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }
}
