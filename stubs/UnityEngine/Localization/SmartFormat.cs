// Stand-in for Unity Localization's SmartFormat front (UnityEngine.Localization.SmartFormat): hands formatting to the SmartFormat NuGet package.
namespace UnityEngine.Localization.SmartFormat
{
    public static class Smart
    {
        public static string Format(string format, params object[] args) => global::SmartFormat.Smart.Format(format, args);
    }
}

namespace UnityEngine.Localization.SmartFormat.PersistentVariables { internal static class NamespacePlaceholder { } }
