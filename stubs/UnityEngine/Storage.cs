// Stand-in for the game engine (Unity): PlayerPrefs kept in PlayerPrefs.txt in the working folder,
// and Resources read from the Resources folder beside the running program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(file))
                    {
                        foreach (string[] parts in File.ReadAllLines(file).Select(l => l.Split('\t')))
                        {
                            values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2]) : (object)parts[2];
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Prefs reach the file only here; Unity also writes them when the application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(file, Values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        /// <summary>A text asset from Resources/path.* beside the program; any other type: null.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            // Only text assets load; any other type gives null, while Unity loads every asset type
            // from Resources.
            if (typeof(T) != typeof(TextAsset) || !Directory.Exists(folder))
            {
                return null;
            }
            string found = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault();
            return found == null ? null : new TextAsset { name = path, text = File.ReadAllText(found) } as T;
        }
    }
}
