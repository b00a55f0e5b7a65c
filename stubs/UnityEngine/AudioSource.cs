// Stand-in for Unity's AudioSource: keeps its settings and play state; no sound is made.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        bool m_Playing;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        /// <summary>True from Play until Stop or Pause.</summary>
        public bool isPlaying
        {
            get { return m_Playing; }
        }

        public void Play()
        {
            m_Playing = true;
        }

        public void Stop()
        {
            m_Playing = false;
        }

        public void Pause()
        {
            m_Playing = false;
        }
    }
}
