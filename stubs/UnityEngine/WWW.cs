// Stand-in for Unity's WWW download: there is no network, so every request is done at once and failed.
using System;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        string m_Url;

        public WWW(string url)
        {
            m_Url = url;
        }

        public WWW(string url, byte[] postData)
        {
            m_Url = url;
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public string error
        {
            get { return "Cannot connect to destination host (no network)"; }
        }

        public string text
        {
            get { return ""; }
        }

        public byte[] bytes
        {
            get { return new byte[0]; }
        }

        public void Dispose()
        {
        }
    }
}
