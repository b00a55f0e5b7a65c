// Stand-in for Unity's Application (running as the Android player), with RuntimePlatform and NetworkReachability.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static bool runInBackground;
        public static int targetFrameRate = -1;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>The host may set it (for instance NotReachable to play offline).</summary>
        public static NetworkReachability internetReachability
        {
            get { return reachability; }
            set { reachability = value; }
        }

        internal static void ResetAll()
        {
            reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            runInBackground = false;
            targetFrameRate = -1;
        }
    }
}
