// Stand-in for Unity's legacy Animation component: Play only records the clip asked for; nothing moves.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        bool m_Playing;

        /// <summary>Stand-in only: the name of the clip last passed to Play (null before any).</summary>
        public string lastPlayedClip;

        public bool Play(string animation)
        {
            lastPlayedClip = animation;
            m_Playing = true;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return m_Playing && lastPlayedClip == name;
        }
    }
}
