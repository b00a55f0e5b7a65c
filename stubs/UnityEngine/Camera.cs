// Stand-in for Unity's Camera: its settings only (nothing is rendered); main is the first enabled camera tagged MainCamera.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;

        public static Camera main
        {
            get
            {
                GameObject[] objects = GameObject.FindGameObjectsWithTag("MainCamera");
                for (int i = 0; i < objects.Length; i++)
                {
                    Camera c = objects[i].GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }
}
