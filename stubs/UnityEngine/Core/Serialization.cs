// Stand-in for Unity's serializer: which fields are serialized, deep copies for Instantiate, and the JSON contract used by JsonUtility and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class UnitySerializer
    {
        static readonly Assembly StubAssembly = typeof(Object).Assembly;
        static readonly HashSet<Type> CoreTypes = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(RectTransform), typeof(GameObject) };
        static readonly Dictionary<Type, FieldInfo[]> unityFields = new Dictionary<Type, FieldInfo[]>(), copyFields = new Dictionary<Type, FieldInfo[]>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsStub(Type t) => t.Assembly == StubAssembly;

        internal static bool IsSerializableType(Type t, bool allowCollection = true)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (IsStub(t)) return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("UnityEngine") || (t.Namespace ?? "").StartsWith("TMPro");
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            bool byRef = f.IsDefined(typeof(SerializeReference), true);
            if (!f.IsPublic && !byRef && !f.IsDefined(typeof(SerializeField), true)) return false;
            return byRef || IsSerializableType(f.FieldType);
        }

        static IEnumerable<Type> Chain(Type t)
        {
            var list = new List<Type>();
            for (; t != null && !CoreTypes.Contains(t); t = t.BaseType) list.Add(t);
            list.Reverse();
            return list;
        }

        /// <summary>
        /// When a derived class serializes a field with the same name as a base-class field, Chain
        /// lists the base first, so Last() silently keeps the derived one; Unity instead reports an
        /// error that the same field name is serialized multiple times.
        /// </summary>
        static FieldInfo[] Dedupe(IEnumerable<FieldInfo> fields) =>
            fields.GroupBy(f => f.Name).Select(g => g.Last()).ToArray();

        internal static FieldInfo[] UnityFields(Type t)
        {
            if (!unityFields.TryGetValue(t, out var r))
                unityFields[t] = r = Dedupe(Chain(t).SelectMany(x => x.GetFields(Declared)).Where(IsSerializedField));
            return r;
        }

        static FieldInfo[] CopyFieldsOf(Type t)
        {
            if (!copyFields.TryGetValue(t, out var r))
                copyFields[t] = r = Chain(t).SelectMany(x => x.GetFields(Declared))
                    .Where(f => IsStub(f.DeclaringType) ? !f.IsStatic && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType) : IsSerializedField(f)).ToArray();
            return r;
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType || t.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) == null)
            {
                var o = RuntimeHelpers.GetUninitializedObject(t);
                if (o is Object uo) uo.InitIdentity();
                return o;
            }
            return Activator.CreateInstance(t, true);
        }

        // As Unity's serializer does for a new component or asset: every serialized field of a
        // serializable type gets a value (empty string, empty list or array, a new nested object).
        internal static void FillDefaults(object obj, int depth = 0)
        {
            // The depth-0 call fills the object's own fields, and each nested call goes one level
            // deeper until the depth-8 call returns. A chain of nested serializable classes
            // therefore gets objects for its first eight levels below the root and null beyond.
            // Unity's serializer works to a depth limit of ten.
            if (depth > 7) return;
            foreach (var f in UnityFields(obj.GetType()))
            {
                var ft = f.FieldType;
                if (f.GetValue(obj) != null || typeof(Object).IsAssignableFrom(ft) || ft.IsValueType || f.IsDefined(typeof(SerializeReference), true)) continue;
                object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : CreateInstance(ft);
                f.SetValue(obj, v);
                if (!(v is string) && !(v is IList)) FillDefaults(v, depth + 1);
            }
        }

        internal static Object CloneStandalone(Object original)
        {
            var copy = (Object)CreateInstance(original.GetType());
            CopyFields(original, copy, new Dictionary<Object, Object> { [original] = copy });
            return copy;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in CopyFieldsOf(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // A listener calling a method of an object inside the copied tree calls the copy's, as an inspector-wired one does.
            if (v is Delegate d && d.Target is Object target && map.TryGetValue(target, out var mapped)) return Delegate.CreateDelegate(t, mapped, d.Method);
            // A listener written as a lambda (the builders' stand-in for a wired call) gets a copy of
            // its captured values, those inside the copied tree remapped the same way.
            if (v is Delegate c && c.Target != null && c.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false) && depth <= 10)
            {
                var closure = RuntimeHelpers.GetUninitializedObject(c.Target.GetType());
                foreach (var f in c.Target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(closure, f.GetValue(c.Target) is Object || f.GetValue(c.Target) is Delegate ? CopyValue(f.GetValue(c.Target), map, depth + 1) : f.GetValue(c.Target));
                return Delegate.CreateDelegate(t, closure, c.Method);
            }
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate || depth > 10) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) nl.Add(CopyValue(item, map, depth + 1));
                return nl;
            }
            if (v is IDictionary dict && t.GetConstructor(Type.EmptyTypes) != null)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry kv in dict) nd[kv.Key] = CopyValue(kv.Value, map, depth + 1);
                return nd;
            }
            if (!IsSerializableType(t, false) && !IsStub(t)) return v;
            // Only Object references go through the map, so every other value is copied afresh
            // wherever it appears. Two [SerializeReference] fields that hold one instance
            // therefore get two separate copies in this stub, while Unity keeps such a shared
            // reference shared in the clone.
            var copy = CreateInstance(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }

        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MetadataPropertyHandling = MetadataPropertyHandling.Ignore,
            TypeNameHandling = TypeNameHandling.None,
            DateParseHandling = DateParseHandling.None,
        };
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(Settings);

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) => UnityFields(objectType).Cast<MemberInfo>().ToList();

            protected override JsonContract CreateContract(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    || Nullable.GetUnderlyingType(t) != null || t == typeof(object) || (t.Namespace ?? "").StartsWith("System") || typeof(JToken).IsAssignableFrom(t))
                    return base.CreateContract(t);
                var c = CreateObjectContract(t);
                c.DefaultCreator = () => CreateInstance(t);
                c.DefaultCreatorNonPublic = false;
                c.OverrideCreator = null;
                return c;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.Ignored = false;
                var ft = ((FieldInfo)member).FieldType;
                var et = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                if (typeof(Object).IsAssignableFrom(ft)) p.Converter = ObjectRefConverter.Instance;
                else if (et != null && typeof(Object).IsAssignableFrom(et)) p.ItemConverter = ObjectRefConverter.Instance;
                return p;
            }
        }

        sealed class ObjectRefConverter : JsonConverter
        {
            internal static readonly ObjectRefConverter Instance = new ObjectRefConverter();
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && Object.IsAlive(o) ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var token = JToken.Load(reader);
                switch (token.Type)
                {
                    case JTokenType.Null: return null;
                    case JTokenType.String:
                        var s = (string)token;
                        if (!s.StartsWith("@")) return existingValue;
                        var loaded = Resources.Load(s.Substring(1), objectType);
                        if (loaded == null) Debug.LogWarning("Resources reference not found: " + s);
                        return loaded;
                    case JTokenType.Object:
                        var id = token["instanceID"];
                        if (id == null) return existingValue;
                        int n = (int)id;
                        if (n == 0) return null;
                        var found = Object.FindById(n);
                        return found != null && objectType.IsInstanceOfType(found) ? found : existingValue;
                    default: return existingValue;
                }
            }
        }
    }
}
