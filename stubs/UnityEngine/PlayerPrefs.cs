// Stand-in for Unity's PlayerPrefs: kept in a text file, one "type<TAB>key<TAB>value" line each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, (char type, string value)> entries;
        static string path;

        static Dictionary<string, (char type, string value)> Entries
        {
            get
            {
                if (entries != null) return entries;
                entries = new Dictionary<string, (char, string)>();
                string env = Environment.GetEnvironmentVariable("PLAYERPREFS");
                // Prefs live in playerprefs.txt in the working directory, or in the file the
                // PLAYERPREFS variable names, unlike Unity's per-platform store.
                path = string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "playerprefs.txt") : env;
                if (!File.Exists(path)) return entries;
                foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3 || parts[0].Length != 1) continue;
                    entries[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                }
                return entries;
            }
        }

        static void Save()
        {
            var sb = new StringBuilder();
            foreach (var e in entries) sb.Append(e.Value.type).Append('\t').Append(Escape(e.Key)).Append('\t').Append(Escape(e.Value.value)).Append('\n');
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 == s.Length)
                {
                    sb.Append(c);
                    continue;
                }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
            }
            return sb.ToString();
        }

        static void Set(string key, char type, string value)
        {
            Entries[key] = (type, value);
            // Rewrites the whole file on every set, unlike Unity, which writes to disk on Save or
            // on quit.
            Save();
        }

        static bool TryGet(string key, char type, out string value)
        {
            if (Entries.TryGetValue(key, out var e) && e.type == type)
            {
                value = e.value;
                return true;
            }
            value = null;
            return false;
        }

        public static void SetInt(string key, int value) => Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, 's', value ?? "");

        public static int GetInt(string key, int defaultValue) =>
            TryGet(key, 'i', out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;

        public static float GetFloat(string key, float defaultValue) =>
            TryGet(key, 'f', out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;

        public static string GetString(string key, string defaultValue) => TryGet(key, 's', out string v) ? v : defaultValue;

        internal static void DropCache()
        {
            entries = null;
            path = null;
        }
    }
}
