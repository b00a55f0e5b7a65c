// Stand-in for Unity's WWW download: there is no network, so every request is done at once.
using System;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
        }

        public bool isDone
        {
            get { return true; }
        }

        public void Dispose()
        {
        }
    }
}
