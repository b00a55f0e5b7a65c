// Stand-in for Unity's Time: advanced by the host's frame steps (EngineHost.Step(dt)).
namespace UnityEngine
{
    /// <summary>
    /// Unity's fixedDeltaTime holds the value last set (0.02 by default). Here every step
    /// overwrites it with the step's dt.
    /// </summary>
    public static class Time
    {
        static float scaledTime;
        static float unscaled;
        static float delta;
        static float fixedDelta = 0.02f;
        static int frames;
        static float scale = 1f;
        static float unscaledDelta;

        internal static void Advance(float dt)
        {
            frames++;
            unscaled += dt;
            unscaledDelta = dt;
            delta = dt * scale;
            scaledTime += delta;
            fixedDelta = dt;
        }

        public static float time
        {
            get { return scaledTime; }
        }

        /// <summary>How fast game time runs: 0 stops it (deltaTime, time), as a pause does.</summary>
        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }

        public static float unscaledDeltaTime
        {
            get { return unscaledDelta; }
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
            // Unity smooths this value over recent frames. This stub returns the last step's
            // scaled delta as it is.
            get { return delta; }
        }

        public static float realtimeSinceStartup
        {
            // This counts only the dt passed to host steps. Unity's realtimeSinceStartup measures
            // wall-clock time instead.
            get { return unscaled; }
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
            fixedDelta = 0.02f;
            frames = 0;
            scale = 1f;
        }
    }
}
