// Stand-in for Unity's Resources: assets the host registered, text files of the Resources folder beside the program, and blank placeholders for missing art.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        static readonly Type[] artTypes = new Type[] { typeof(Texture), typeof(Sprite), typeof(AudioClip), typeof(Font), typeof(Material) };

        static string Normalize(string path)
        {
            if (path == null) return "";
            return path.Replace('\\', '/').Trim('/');
        }

        internal static void Register(string path, Object asset)
        {
            registered[Normalize(path)] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        /// <summary>
        /// The asset registered under the path, else a file of the Resources folder whose path without
        /// extension is the path (as a TextAsset), else for an art type a blank placeholder, else null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance == null ? typeof(Object) : systemTypeInstance;
            string key = Normalize(path);

            Object asset;
            if (registered.TryGetValue(key, out asset) && asset)
            {
                if (type.IsInstanceOfType(asset)) return asset;
                GameObject go = asset as GameObject;
                if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            }

            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                TextAsset text = LoadTextFile(key);
                if (text != null) return text;
            }

            for (int i = 0; i < artTypes.Length; i++)
            {
                if (artTypes[i].IsAssignableFrom(type)) return Placeholder(key, type == typeof(Texture) ? typeof(Texture2D) : type);
            }
            return null;
        }

        static TextAsset LoadTextFile(string key)
        {
            Object cached;
            string cacheKey = "text:" + key;
            if (loaded.TryGetValue(cacheKey, out cached) && cached) return (TextAsset)cached;
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
            if (key.Length == 0 || !Directory.Exists(folder)) return null;
            string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            Array.Sort(files, StringComparer.Ordinal);
            for (int i = 0; i < files.Length; i++)
            {
                if (files[i].EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                string relative = Path.GetRelativePath(folder, files[i]).Replace('\\', '/');
                string withoutExtension = relative;
                int dot = relative.LastIndexOf('.');
                if (dot > relative.LastIndexOf('/')) withoutExtension = relative.Substring(0, dot);
                if (!string.Equals(withoutExtension, key, StringComparison.OrdinalIgnoreCase)) continue;
                TextAsset text = new TextAsset(File.ReadAllBytes(files[i]));
                text.m_Name = Path.GetFileNameWithoutExtension(files[i]);
                loaded[cacheKey] = text;
                return text;
            }
            return null;
        }

        static Object Placeholder(string key, Type type)
        {
            if (type.IsAbstract) return null;
            string cacheKey = type.FullName + ":" + key;
            Object cached;
            if (loaded.TryGetValue(cacheKey, out cached) && cached) return cached;
            Object placeholder = (Object)Activator.CreateInstance(type, true);
            int slash = key.LastIndexOf('/');
            placeholder.m_Name = slash >= 0 ? key.Substring(slash + 1) : key;
            loaded[cacheKey] = placeholder;
            return placeholder;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation(true);
        }

        internal static void ResetAll()
        {
            registered.Clear();
            loaded.Clear();
        }
    }
}
