// Stand-in for the Unity engine (plain, lets the game's code run; no rendering): PlayerPrefs kept in a text file.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// One `key=value` line per entry in FilePath, with backslash, newlines and '=' escaped. Loaded
    /// lazily (again after FilePath changes or EngineLoop.Reset); Set changes memory only, Save writes.
    /// </summary>
    public static class PlayerPrefs
    {
        static string filePath = "player.prefs";
        static Dictionary<string, string> values;

        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                values = null;
            }
        }

        static Dictionary<string, string> Values => values ??= Load();

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static void Save() => File.WriteAllLines(filePath, Values.Select(p => Escape(p.Key) + "=" + Escape(p.Value)));

        internal static void Unload() => values = null;

        static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>();
            if (!File.Exists(filePath))
                return result;
            foreach (var line in File.ReadAllLines(filePath))
            {
                var key = new StringBuilder();
                var current = key;
                var value = new StringBuilder();
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    if (c == '\\' && i + 1 < line.Length)
                    {
                        c = line[++i];
                        current.Append(c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                    }
                    else if (c == '=' && current == key)
                        current = value;
                    else
                        current.Append(c);
                }
                if (current == value)
                    result[key.ToString()] = value.ToString();
            }
            return result;
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\=");
    }
}
