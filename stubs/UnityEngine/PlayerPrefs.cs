// Stand-in for UnityEngine.PlayerPrefs (Unity engine): keys with an int, float or string value, kept
// in a file under Application.persistentDataPath. Every change is written through; the file is read
// on first use and again whenever persistentDataPath has changed (each test uses a fresh folder).
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity keeps PlayerPrefs in platform storage, such as the registry on Windows or a plist
        /// on macOS. This stub keeps them in this JSON file in the current persistent data folder
        /// instead.
        /// </summary>
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, object> _values;
        private static string _folder;

        private class Stored
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> floats { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Dictionary<string, object> values
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (_values == null || folder != _folder)
                {
                    _folder = folder;
                    _values = read(Path.Combine(folder, FileName));
                }
                return _values;
            }
        }

        private static Dictionary<string, object> read(string file)
        {
            var result = new Dictionary<string, object>();
            if (!File.Exists(file))
                return result;
            var stored = JsonSerializer.Deserialize<Stored>(File.ReadAllText(file));
            foreach (var pair in stored.ints)
                result[pair.Key] = pair.Value;
            foreach (var pair in stored.floats)
                result[pair.Key] = float.Parse(pair.Value, CultureInfo.InvariantCulture);
            foreach (var pair in stored.strings)
                result[pair.Key] = pair.Value;
            return result;
        }

        private static void set(string key, object value)
        {
            values[key] = value;
            Save();
        }

        private static T get<T>(string key, T defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is T t ? t : defaultValue;
        }

        public static void Save()
        {
            var stored = new Stored();
            foreach (var pair in values)
            {
                if (pair.Value is int i)
                    stored.ints[pair.Key] = i;
                else if (pair.Value is float f)
                    stored.floats[pair.Key] = f.ToString("R", CultureInfo.InvariantCulture);
                else
                    stored.strings[pair.Key] = (string)pair.Value;
            }
            File.WriteAllText(Path.Combine(_folder, FileName), JsonSerializer.Serialize(stored));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            if (values.Remove(key))
                Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        public static void SetInt(string key, int value) { set(key, value); }
        public static void SetFloat(string key, float value) { set(key, value); }
        public static void SetString(string key, string value) { set(key, value ?? ""); }
        public static int GetInt(string key, int defaultValue = 0) { return get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return get(key, defaultValue); }
    }
}
