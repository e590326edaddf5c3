// Stand-in for Unity's PlayerPrefs (not Unity's code): values in a JSON file (env PLAYERPREFS_FILE, default PlayerPrefs.json), written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>Saved key/value pairs (strings), kept in a JSON file.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> sValues;
        static string sPath;

        static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.GetFullPath(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") is string p && p.Length > 0 ? p : "PlayerPrefs.json");
                if (sValues == null || path != sPath)
                {
                    sPath = path;
                    sValues = File.Exists(path)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return sValues;
            }
        }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static void Save()
        {
            Dictionary<string, object> values = Values;
            File.WriteAllText(sPath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            // The whole file is rewritten on every change, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            Save();
        }
    }
}
