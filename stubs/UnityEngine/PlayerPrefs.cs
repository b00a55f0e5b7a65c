// Stand-in for Unity's PlayerPrefs: saved in a text file (path from PLAYERPREFS_PATH, default PlayerPrefs.txt in the current directory), one "key<TAB>type<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Entry
        {
            public string type;
            public string value;
        }

        static Dictionary<string, Entry> entries;
        static string filePath;

        static string FilePath()
        {
            string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.txt");
            return Path.GetFullPath(path);
        }

        /// <summary>Reads the file on first use.</summary>
        static Dictionary<string, Entry> Entries()
        {
            if (entries != null) return entries;
            entries = new Dictionary<string, Entry>();
            filePath = FilePath();
            if (!File.Exists(filePath)) return entries;
            string[] lines = File.ReadAllLines(filePath, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split('\t');
                if (parts.Length != 3) continue;
                Entry e = new Entry();
                e.type = parts[1];
                e.value = Unescape(parts[2]);
                entries[Unescape(parts[0])] = e;
            }
            return entries;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    if (n == 'n') sb.Append('\n');
                    else if (n == 'r') sb.Append('\r');
                    else if (n == 't') sb.Append('\t');
                    else sb.Append(n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        static void Write()
        {
            Dictionary<string, Entry> all = Entries();
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, Entry> pair in all)
            {
                sb.Append(Escape(pair.Key)).Append('\t').Append(pair.Value.type).Append('\t').Append(Escape(pair.Value.value)).Append('\n');
            }
            string dir = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(filePath, sb.ToString(), new UTF8Encoding(false));
        }

        static void Set(string key, string type, string value)
        {
            Entry e = new Entry();
            e.type = type;
            e.value = value;
            Entries()[key] = e;
            Write();
        }

        static string Get(string key, string type)
        {
            Entry e;
            if (Entries().TryGetValue(key, out e) && e.type == type) return e.value;
            return null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        /// <summary>The default when the key is missing or holds another type.</summary>
        public static int GetInt(string key, int defaultValue)
        {
            string v = Get(key, "int");
            int result;
            if (v != null && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
            return defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            float result;
            if (v != null && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out result)) return result;
            return defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value == null ? "" : value);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string v = Get(key, "string");
            return v != null ? v : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Entries().ContainsKey(key);
        }

        /// <summary>Every change is written at once; this writes the file again.</summary>
        public static void Save()
        {
            Write();
        }

        /// <summary>The file (and its path) is read again on next use.</summary>
        internal static void ResetAll()
        {
            entries = null;
            filePath = null;
        }
    }
}
