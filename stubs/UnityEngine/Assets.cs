// Stand-in for Unity's asset types: TextAsset (text and bytes) and blank placeholders for art (Texture, Texture2D, Sprite, Material, Font, AudioClip).
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] m_Bytes;

        /// <summary>For the host and tests: a text asset holding the text.</summary>
        public TextAsset(string text)
        {
            m_Bytes = Encoding.UTF8.GetBytes(text == null ? "" : text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes;
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(m_Bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;

        internal Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        internal Sprite()
        {
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;

        internal Material()
        {
        }

        public Material(Material source)
        {
            m_Name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
        }
    }

    public class Font : Object
    {
        public Material material;

        public Font()
        {
        }

        public Font(string name)
        {
            m_Name = name;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }

        /// <summary>No sound is ever loaded: the length is 0.</summary>
        public float length
        {
            get { return 0f; }
        }
    }
}
