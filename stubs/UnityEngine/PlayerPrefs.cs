// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file under
// Application.persistentDataPath, only the members the project calls.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Named strings kept between runs. Read from the file when first used (and again when
    /// persistentDataPath has changed); written to it by <see cref="Save"/>.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.json";
        private static Dictionary<string, string> values;
        private static string loadedFolder;

        private static Dictionary<string, string> Values
        {
            get
            {
                string folder = Application.persistentDataPath;
                if (values == null || loadedFolder != folder)
                {
                    string file = Path.Combine(folder, FileName);
                    values = File.Exists(file)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                    loadedFolder = folder;
                }
                return values;
            }
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static string GetString(string key)
        {
            return Values.TryGetValue(key, out string value) ? value : string.Empty;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>Writes every value to the file.</summary>
        public static void Save()
        {
            Dictionary<string, string> current = Values;
            Directory.CreateDirectory(loadedFolder);
            File.WriteAllText(Path.Combine(loadedFolder, FileName), JsonSerializer.Serialize(current));
        }
    }
}
