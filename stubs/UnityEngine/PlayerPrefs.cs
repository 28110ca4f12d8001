// Stand-in for UnityEngine.PlayerPrefs: string keys kept in PlayerPrefs.json, in the folder named by the
// setting PLAYERPREFS_DIR (default: beside the program).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;

        public static string FilePath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(dir)) dir = AppDomain.CurrentDomain.BaseDirectory;
                return Path.Combine(dir, "PlayerPrefs.json");
            }
        }

        static Dictionary<string, string> values
        {
            get
            {
                if (_values == null)
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return _values;
            }
        }

        public static string GetString(string key)
        {
            lock (values) return values.TryGetValue(key, out string v) ? v : "";
        }

        public static void SetString(string key, string value)
        {
            lock (values) values[key] = value;
        }

        public static void Save()
        {
            lock (values)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }

        // Forgets what was read, so the next read comes from the file again (a restart of the program).
        public static void Reload() { _values = null; }
    }
}
