// Stand-in for UnityEngine.PlayerPrefs (Unity can't run here): a JSON file PlayerPrefs.json in
// Application.persistentDataPath, written on Save and on each Set.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = (long)value;
            // Writes the file on every SetInt, unlike Unity, which writes prefs to disk only on
            // Save or when the application quits.
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
