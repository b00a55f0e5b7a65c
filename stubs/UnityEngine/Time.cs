// Stand-in for Unity's Time: advanced by the host's frame steps (EngineHost.Step(dt)).
namespace UnityEngine
{
    public static class Time
    {
        static float scaledTime;
        static float unscaled;
        static float delta;
        static float unscaledDelta;
        static float fixedDelta = 0.02f;
        static float scale = 1f;
        static float levelLoadTime;
        static int frames;

        internal static void Advance(float dt)
        {
            frames++;
            unscaledDelta = dt;
            unscaled += dt;
            delta = dt * scale;
            scaledTime += delta;
            fixedDelta = dt;
        }

        internal static void LevelLoaded()
        {
            levelLoadTime = scaledTime;
        }

        public static float time
        {
            get { return scaledTime; }
        }

        public static float deltaTime
        {
            get { return delta; }
        }

        /// <summary>Each step sets it to that step's dt.</summary>
        public static float fixedDeltaTime
        {
            get { return fixedDelta; }
            set { fixedDelta = value; }
        }

        public static float smoothDeltaTime
        {
            get { return delta; }
        }

        public static float unscaledTime
        {
            get { return unscaled; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledDelta; }
        }

        public static float realtimeSinceStartup
        {
            get { return unscaled; }
        }

        public static float timeSinceLevelLoad
        {
            get { return scaledTime - levelLoadTime; }
        }

        /// <summary>Scales deltaTime and time (not realtimeSinceStartup or the unscaled values).</summary>
        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public static int frameCount
        {
            get { return frames; }
        }

        public static int renderedFrameCount
        {
            get { return frames; }
        }

        internal static void ResetAll()
        {
            scaledTime = 0f;
            unscaled = 0f;
            delta = 0f;
            unscaledDelta = 0f;
            fixedDelta = 0.02f;
            scale = 1f;
            levelLoadTime = 0f;
            frames = 0;
        }
    }
}
