// Stand-in for UnityEngine.Resources: data assets read from <DataRoot>/<path>.json ({"$type": "...", fields...}, "@Folder/Name" references), one instance per path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string dataRoot;

        public static string DataRoot
        {
            get => dataRoot ??= FindDefaultRoot();
            set { dataRoot = value; cache.Clear(); }
        }

        static string FindDefaultRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return Path.Combine(d.FullName, "data");
            return Path.Combine(Directory.GetCurrentDirectory(), "data");
        }

        internal static void ClearCache() => cache.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = path.Replace('\\', '/').Trim('/');
            if (path.EndsWith(".json")) path = path.Substring(0, path.Length - 5);
            if (!cache.TryGetValue(path, out var obj) || !obj)
            {
                cache.Remove(path);
                var file = Path.Combine(DataRoot, path + ".json");
                if (!File.Exists(file)) return null;
                obj = LoadFile(path, file);
            }
            return obj != null && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }

        static Object LoadFile(string path, string file)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            var typeName = (string)json["$type"];
            json.Remove("$type");
            var type = typeName == null ? null : Engine.FindType(typeName);
            // Only ScriptableObject assets load in this stub, and any other $type logs an error
            // and gives null; Unity's Resources.Load also returns prefabs, textures and other
            // asset kinds.
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogError("Resources.Load: unknown asset type '" + typeName + "' in " + file);
                return null;
            }
            var so = (ScriptableObject)UnitySerializer.CreateInstance(type);
            UnitySerializer.FillDefaults(so);
            so.name = Path.GetFileName(path);
            cache[path] = so;
            try
            {
                using (var r = json.CreateReader()) UnitySerializer.Serializer.Populate(r, so);
            }
            catch (Exception ex) { Debug.LogError("Resources.Load: " + file + ": " + ex.Message); }
            Engine.AwakeScriptable(so);
            return so;
        }
    }
}
