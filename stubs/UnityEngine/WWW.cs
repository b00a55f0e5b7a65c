// Stand-in for Unity's WWW download: there is no network, so every request is done at once; a file
// (a path or a file:// address) is read from the disk, any other address fails.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        byte[] m_Bytes;
        string m_Url;

        public WWW(string url)
        {
            m_Url = url;
            string path = url.StartsWith("file://") ? url.Substring(7) : url;
            if (!url.Contains("://") || url.StartsWith("file://"))
            {
                if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        /// <summary>The downloaded image, a blank placeholder named after the address; null when nothing was read.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Bytes == null) return null;
                Texture2D tex = new Texture2D();
                tex.name = m_Url;
                return tex;
            }
        }

        public void Dispose()
        {
        }
    }
}
