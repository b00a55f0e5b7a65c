// Stand-in for Unity's Renderer: only the enabled switch (nothing is drawn).
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }
}
