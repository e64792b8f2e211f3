// Engine stand-in: PlayerPrefs, the key-value settings kept in a file beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath { get; set; } = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, string> sValues;

        static Dictionary<string, string> Values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) sValues[line.Substring(0, tab)] = Unescape(line.Substring(tab + 1));
                        }
                    }
                }
                return sValues;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\n", "\\n"); }
        static string Unescape(string s) { return s.Replace("\\n", "\n").Replace("\\\\", "\\"); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Writes one line per key as the key, a tab and the escaped value; unlike Unity, which
        /// also saves when the application quits, nothing reaches the file unless Save is called.
        /// </summary>
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in Values) lines.Add(pair.Key + "\t" + Escape(pair.Value));
            File.WriteAllLines(FilePath, lines);
        }
    }
}
