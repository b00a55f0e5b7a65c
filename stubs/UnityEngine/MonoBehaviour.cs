// Stand-in for Unity's MonoBehaviour: the base of game scripts, with coroutines. Messages (Awake, Start, Update ...) are found by name.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awakened;
        internal bool m_Started;
        internal bool m_Live;

        /// <summary>
        /// Runs the routine up to its first yield now; the rest is resumed by the frame steps.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }
    }
}
