// Stand-in for Unity's Screen: a 1280x720 screen (SetResolution changes the size).
namespace UnityEngine
{
    public static class Screen
    {
        static int screenWidth = 1280;
        static int screenHeight = 720;

        public static int width
        {
            get { return screenWidth; }
        }

        public static int height
        {
            get { return screenHeight; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            screenWidth = width;
            screenHeight = height;
        }

        internal static void ResetAll()
        {
            screenWidth = 1280;
            screenHeight = 720;
        }
    }
}
