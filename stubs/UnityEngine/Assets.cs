// Stand-in for the Unity engine: Resources (the game's shipped files; blank placeholders for absent art), TextAsset, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
    }

    public static class Resources
    {
        // The Resources folder: beside the running assembly (src/Game.csproj copies src/Resources there).
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // A shipped file of any extension gives a TextAsset; anything else a blank 64x64 Texture2D named after the path.
        public static Object Load(string path)
        {
            string key = root + "|" + path;
            Object o;
            if (loaded.TryGetValue(key, out o)) return o;
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? ""), leaf = Path.GetFileName(path), file = null;
            if (Directory.Exists(dir))
                foreach (string f in Directory.GetFiles(dir))
                    if (string.Equals(Path.GetFileNameWithoutExtension(f), leaf, StringComparison.OrdinalIgnoreCase)) { file = f; break; }
            o = file != null ? Text(file) : new Texture2D(64, 64) { name = path };
            loaded[key] = o;
            return o;
        }

        // The shipped files of the folder that are of the type asked for (text only: art is absent).
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            List<Object> found = new List<Object>();
            string dir = Path.Combine(root, path);
            if (Directory.Exists(dir) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
                foreach (string f in Directory.GetFiles(dir)) found.Add(Text(f));
            return found.ToArray();
        }

        static TextAsset Text(string file)
        {
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), bytes = File.ReadAllBytes(file) };
        }
    }

    // Kept in folder/PlayerPrefs.json, written on each Set; without a folder, in memory only.
    public static class PlayerPrefs
    {
        static string s_Folder;
        static Dictionary<string, string> s_Values;

        public static string folder { get { return s_Folder; } set { s_Folder = value; s_Values = null; } }

        static string FilePath { get { return Path.Combine(s_Folder, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = s_Folder != null && File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return s_Values;
            }
        }

        static string Get(string key, string type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith(type) ? v.Substring(type.Length) : null;
        }
        static void Set(string key, string type, string value) { Values[key] = type + value; Save(); }

        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v != null ? int.Parse(v) : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:", value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:", value); }

        public static void Save()
        {
            if (s_Folder == null) return;
            Directory.CreateDirectory(s_Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}
