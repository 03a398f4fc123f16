// Stand-in for Unity's PlayerPrefs (kept in a JSON file the start names), Resources and SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, JToken> values = new Dictionary<string, JToken>();

        /// <summary>Reads the saved prefs from a file (a missing file is empty); each change is written back.</summary>
        public static void Open(string file)
        {
            path = file;
            values = File.Exists(file) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(file)) : new Dictionary<string, JToken>();
        }

        public static string GetString(string key, string defaultValue = "") { return values.ContainsKey(key) ? values[key].Value<string>() : defaultValue; }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Each set writes the whole file at once, where Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            if (path != null)
                File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>The start registers the assets it builds in code (sprites, clips, fonts).</summary>
        public static void Register(string path, Object asset) { assets[path] = asset; }

        internal static void Reset() { assets.Clear(); }

        /// <summary>
        /// A registered asset or prefab of another type makes this cast throw, where Unity's Load
        /// returns null for an asset that is not of the asked type.
        /// </summary>
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            Object asset;
            if (assets.TryGetValue(path, out asset))
                return asset;
            if (EngineLoop.FindPrefab(path) != null)
                return EngineLoop.FindPrefab(path);
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(type))
                return null;
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type);
            JsonSerializerSettings settings = new JsonSerializerSettings();
            settings.Converters.Add(new PrefabConverter());
            JsonConvert.PopulateObject(File.ReadAllText(file), so, settings);
            so.name = path;
            return so;
        }

        /// <summary>A field that holds an object is written in the data file as the name of a prefab.</summary>
        class PrefabConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return objectType == typeof(GameObject) || typeof(Component).IsAssignableFrom(objectType); }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.Value == null)
                    return null;
                Object asset = Load((string)reader.Value);
                if (asset is GameObject && typeof(Component).IsAssignableFrom(objectType))
                    return ((GameObject)asset).GetComponent(objectType);
                return asset;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { writer.WriteValue(((Object)value).name); }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) { EngineLoop.RequestScene(sceneBuildIndex); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return EngineLoop.RequestSceneAsync(sceneBuildIndex); }
    }
}
