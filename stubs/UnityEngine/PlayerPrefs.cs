// Stand-in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt in
// Application.persistentDataPath. One entry a line: kind (i, f or s), key and value, tab-separated, with
// backslash escapes for backslash, tab, CR and LF. Loaded on first use, written on each change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every preference in one dictionary that all Get and Set calls go through, loaded from
    /// the file on first access. Each Set or DeleteAll rewrites the whole file. This differs from
    /// Unity, which keeps preferences in a platform store and writes them on quit or on a call to
    /// its public PlayerPrefs.Save; here Save is private.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> prefs;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        private static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null) Reload();
                return prefs;
            }
        }

        /// <summary>Reads the file again (after the data folder changed).</summary>
        public static void Reload()
        {
            prefs = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string value = Unescape(parts[2]);
                prefs[Unescape(parts[1])] = parts[0] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                    : parts[0] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void SetInt(string key, int value) { Prefs[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Prefs[key] = value; Save(); }
        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; Save(); }
        public static void DeleteAll() { Prefs.Clear(); Save(); }

        private static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Prefs)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString());
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'r' ? '\r' : c == 'n' ? '\n' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
