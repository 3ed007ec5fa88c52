// Stand-in for UnityEngine.JsonUtility: Unity's field rules (public / [SerializeField], [Serializable] types, Object refs as {"instanceID":n}) over Newtonsoft.Json.
using System;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                UnitySerializer.Serializer.Serialize(w, obj);
            return sw.ToString();
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrWhiteSpace(json)) return;
            using (var r = new JsonTextReader(new StringReader(json)))
                UnitySerializer.Serializer.Populate(r, objectToOverwrite);
        }
    }
}
