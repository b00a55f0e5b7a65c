// Stand-in for Unity's asset types: TextAsset (its text) and blank placeholders for art (Texture, Texture2D, Sprite, Material, Shader, Font, AudioClip).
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

        public override string ToString()
        {
            return text;
        }
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }
    }

    public class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        internal Material()
        {
        }

        public Material(Material source)
        {
            m_Name = source.name;
            mainTexture = source.mainTexture;
        }

        public Material(Shader shader)
        {
            m_Name = shader.name;
        }
    }

    public class Shader : Object
    {
        Shader()
        {
        }

        /// <summary>Any shader is there: a blank one of that name.</summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.m_Name = name;
            return shader;
        }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }
}
