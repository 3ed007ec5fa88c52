// Stand-in for UnityEngine.ScriptableObject: data objects created with CreateInstance (Awake/OnEnable run).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            // An abstract or non-ScriptableObject type throws here, while Unity returns null.
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            UnitySerializer.FillDefaults(so);
            Engine.AwakeScriptable(so);
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }
}
