// What a scene file does for the builders: makes objects, sets serialized fields by name, and
// wires the references a scene file would hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Start
{
    public static class SceneKit
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static GameObject Make(string name, Transform parent = null, bool active = true)
        {
            GameObject gameObject = new GameObject(name);
            if (parent != null) gameObject.transform.SetParent(parent, false);
            if (!active) gameObject.SetActive(false);
            return gameObject;
        }

        public static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component
        {
            return Make(name, parent, active).AddComponent<T>();
        }

        public static T Add<T>(this Component owner) where T : Component => owner.gameObject.AddComponent<T>();

        // Sets a serialized field, private or inherited, as the inspector would.
        public static T Set<T>(this T target, string field, object value)
        {
            FieldInfo info = FieldOf(target.GetType(), field) ?? throw new ArgumentException($"{target.GetType().Name} has no field '{field}'");
            info.SetValue(target, value);
            return target;
        }

        public static object Get(object target, string field) => FieldOf(target.GetType(), field).GetValue(target);

        static FieldInfo FieldOf(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo info = t.GetField(field, Fields | BindingFlags.DeclaredOnly);
                if (info != null) return info;
            }
            return null;
        }

        // The data asset at data/<path>.json.
        public static T Asset<T>(string path) where T : Object
        {
            T asset = Resources.Load<T>(path);
            if (asset == null) throw new FileNotFoundException($"data asset '{path}' of type {typeof(T).Name} not found");
            return asset;
        }

        // Every data asset of a type (or subtype), by path, from the $type of each file under data/.
        public static List<string> AssetPaths(Type type)
        {
            List<string> paths = new List<string>();
            foreach (string file in Directory.GetFiles(Resources.DataRoot, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
            {
                Type assetType = FindType((string)JObject.Parse(File.ReadAllText(file))["$type"]);
                if (assetType != null && type.IsAssignableFrom(assetType)) paths.Add(Path.GetRelativePath(Resources.DataRoot, file).Replace('\\', '/').Replace(".json", ""));
            }
            return paths;
        }

        static Type FindType(string name)
        {
            if (name == null) return null;
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }

        // Fills the empty object references of the scene's components as the scene file would:
        // a component field with the one component of that type in the scene, an asset field with
        // the asset named like the field, or else the one asset of that type.
        public static void Wire()
        {
            List<Component> all = EngineHost.AllGameObjects(true).SelectMany(g => g.GetComponents<Component>()).ToList();
            Wire(all);
        }

        // The same for a prefab, as its prefab file would: component fields from its own tree.
        public static void WirePrefab(GameObject prefab) => Wire(prefab.GetComponentsInChildren<Component>(true).ToList());

        static void Wire(List<Component> all)
        {
            foreach (Component component in all)
            {
                if (component.GetType().Assembly != typeof(Scenes).Assembly && component.GetType().Namespace?.StartsWith("UnityEngine") == true) continue;
                for (Type t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(Fields | BindingFlags.DeclaredOnly))
                    {
                        if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || !typeof(Object).IsAssignableFrom(field.FieldType)) continue;
                        if (field.GetValue(component) as Object != null) continue;
                        Object value = typeof(Component).IsAssignableFrom(field.FieldType) ? OnlyOne(all.Where(c => field.FieldType.IsInstanceOfType(c)))
                            : typeof(ScriptableObject).IsAssignableFrom(field.FieldType) ? AssetFor(field.Name, field.FieldType) : null;
                        if (value != null) field.SetValue(component, value);
                    }
                }
            }
        }

        static Object OnlyOne(IEnumerable<Component> candidates)
        {
            List<Component> list = candidates.Take(2).ToList();
            return list.Count == 1 ? list[0] : null;
        }

        static readonly Dictionary<Type, List<string>> assetsByType = new Dictionary<Type, List<string>>();

        static Object AssetFor(string fieldName, Type type)
        {
            if (!assetsByType.TryGetValue(type, out List<string> paths)) assetsByType[type] = paths = AssetPaths(type);
            string wanted = fieldName.TrimStart('_').Replace("m_", "");
            string path = paths.FirstOrDefault(p => string.Equals(Path.GetFileName(p), wanted, StringComparison.OrdinalIgnoreCase))
                ?? (paths.Count == 1 ? paths[0] : null);
            return path == null ? null : Resources.Load(path, type);
        }
    }
}
