// Stand-in for Easy Save 3 (ES3): a key/value store kept as JSON (Newtonsoft) in files under Application.persistentDataPath, in memory (Cache) or in PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

public static class ES3
{
    public enum Location { File, PlayerPrefs, Cache }

    // Cached files by full path (Location.Cache), kept until StoreCachedFile writes them.
    static readonly Dictionary<string, JObject> cache = new Dictionary<string, JObject>();

    static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ContractResolver = new UnityResolver(),
        Converters = { new UnityObjectConverter() },
    });
    public static void Save<T>(string key, T value, ES3Settings settings)
    {
        settings ??= ES3Settings.defaultSettings;
        var store = Read(settings);
        store[key] = new JObject
        {
            ["__type"] = (value == null ? typeof(T) : value.GetType()).ToString(),
            ["value"] = value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer),
        };
        Write(settings, store);
    }
    public static T Load<T>(string key, ES3Settings settings)
    {
        settings ??= ES3Settings.defaultSettings;
        if (!(Read(settings)[key] is JObject entry))
            throw new KeyNotFoundException("Key \"" + key + "\" was not found in file \"" + settings.FullPath + "\".");
        var token = entry["value"];
        return token == null ? default : token.ToObject<T>(serializer);
    }
    public static T Load<T>(string key, T defaultValue, ES3Settings settings) => KeyExists(key, settings) ? Load<T>(key, settings) : defaultValue;
    public static bool KeyExists(string key, ES3Settings settings) => Read(settings ?? ES3Settings.defaultSettings).ContainsKey(key);

    public static void DeleteKey(string key) => DeleteKey(key, null);
    public static void DeleteKey(string key, ES3Settings settings)
    {
        settings ??= ES3Settings.defaultSettings;
        var store = Read(settings);
        if (store.Remove(key)) Write(settings, store);
    }

    public static void DeleteFile() => DeleteFile(ES3Settings.defaultSettings);
    public static void DeleteFile(ES3Settings settings)
    {
        switch (settings.location)
        {
            case Location.Cache: cache.Remove(settings.FullPath); break;
            case Location.PlayerPrefs: UnityEngine.PlayerPrefs.DeleteKey(settings.path); break;
            default: if (File.Exists(settings.FullPath)) File.Delete(settings.FullPath); break;
        }
    }

    // Loads the file into memory (an empty store when there is none); a broken file throws.
    public static void CacheFile() => CacheFile(ES3Settings.defaultSettings);
    public static void CacheFile(ES3Settings settings) => cache[settings.FullPath] = ReadFile(settings.FullPath);

    public static void StoreCachedFile() => StoreCachedFile(ES3Settings.defaultSettings);
    public static void StoreCachedFile(ES3Settings settings)
    {
        if (cache.TryGetValue(settings.FullPath, out var store)) WriteFile(settings.FullPath, store);
    }

    // Backups are "<file>.bac" copies next to the file.
    public static void CreateBackup() => CreateBackup(ES3Settings.defaultSettings);
    public static void CreateBackup(ES3Settings settings)
    {
        if (File.Exists(settings.FullPath)) File.Copy(settings.FullPath, settings.FullPath + ".bac", true);
    }

    public static bool RestoreBackup(string filePath) => RestoreBackup(new ES3Settings(filePath));
    public static bool RestoreBackup(ES3Settings settings)
    {
        string backup = settings.FullPath + ".bac";
        if (!File.Exists(backup)) return false;
        File.Copy(backup, settings.FullPath, true);
        cache.Remove(settings.FullPath);
        return true;
    }

    static JObject Read(ES3Settings settings)
    {
        switch (settings.location)
        {
            case Location.Cache:
                if (!cache.TryGetValue(settings.FullPath, out var store)) cache[settings.FullPath] = store = ReadFile(settings.FullPath);
                return store;
            case Location.PlayerPrefs:
                string text = UnityEngine.PlayerPrefs.GetString(settings.path, "");
                return text == "" ? new JObject() : JObject.Parse(text);
            default:
                return ReadFile(settings.FullPath);
        }
    }

    static void Write(ES3Settings settings, JObject store)
    {
        switch (settings.location)
        {
            case Location.Cache: break;
            case Location.PlayerPrefs:
                UnityEngine.PlayerPrefs.SetString(settings.path, Layout(store));
                UnityEngine.PlayerPrefs.Save();
                break;
            default: WriteFile(settings.FullPath, store); break;
        }
    }

    static JObject ReadFile(string fullPath) => File.Exists(fullPath) ? JObject.Parse(File.ReadAllText(fullPath)) : new JObject();

    static void WriteFile(string fullPath, JObject store)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, Layout(store));
    }

    // One key a block; each key's value sits on one line that ends with "}" (GameInitializer.GetCurrentTotalPlayTime reads it as text).
    static string Layout(JObject store)
    {
        var sb = new StringBuilder("{\n");
        bool first = true;
        foreach (var p in store.Properties())
        {
            if (!first) sb.Append(",\n");
            first = false;
            var entry = p.Value as JObject;
            sb.Append('\t').Append(JsonConvert.ToString(p.Name)).Append(" : {\n\t\t\"__type\" : ")
              .Append(JsonConvert.ToString((string)entry?["__type"] ?? "")).Append(",\n\t\t\"value\" : ")
              .Append((entry?["value"] ?? JValue.CreateNull()).ToString(Formatting.None)).Append('}');
        }
        return sb.Append("\n}\n").ToString();
    }

    // Unity value types (vectors, colors, ...) go through their fields only.
    class UnityResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (objectType.IsValueType && objectType.Namespace == "UnityEngine")
                return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
            return base.GetSerializableMembers(objectType);
        }
    }

    // UnityEngine.Object references are written as their name and read back as null.
    class UnityObjectConverter : JsonConverter
    {
        /// <summary>
        /// Easy Save 3 itself saves UnityEngine.Object references by reference ID through its
        /// reference manager and restores them on load, while this stub loses them.
        /// </summary>
        public override bool CanConvert(Type objectType) => typeof(UnityEngine.Object).IsAssignableFrom(objectType);
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer s)
        {
            var o = value as UnityEngine.Object;
            if (o == null) writer.WriteNull(); else writer.WriteValue(o.name);
        }
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer s)
        {
            reader.Skip();
            return null;
        }
    }
}

public class ES3Settings
{
    public static ES3Settings defaultSettings { get; } = new ES3Settings("SaveFile.es3", ES3.Location.File);

    public string path;
    public ES3.Location location;

    public ES3Settings(string path) : this(path, defaultSettings.location) { }
    public ES3Settings(ES3.Location location) : this(defaultSettings.path, location) { }
    public ES3Settings(string path, ES3.Location location) { this.path = path; this.location = location; }

    public string FullPath => Path.IsPathRooted(path) ? path : Path.Combine(UnityEngine.Application.persistentDataPath, path);
}
