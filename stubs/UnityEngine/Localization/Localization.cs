// Stand-in for Unity Localization (UnityEngine.Localization): locales and localized string references read from the CSV string tables.
using System;
using System.Globalization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization
{
    [Serializable]
    public struct LocaleIdentifier
    {
        [SerializeField] string m_Code;
        public LocaleIdentifier(string code) { m_Code = code; }
        public string Code => m_Code;
        public override string ToString() => m_Code;
    }

    public class Locale : ScriptableObject
    {
        [SerializeField] LocaleIdentifier m_Identifier;
        [SerializeField] string m_LocaleName;

        public LocaleIdentifier Identifier { get => m_Identifier; set => m_Identifier = value; }

        public static Locale CreateLocale(string code)
        {
            var locale = CreateInstance<Locale>();
            locale.m_Identifier = new LocaleIdentifier(code);
            try { locale.m_LocaleName = CultureInfo.GetCultureInfo(code).EnglishName; }
            catch (CultureNotFoundException) { locale.m_LocaleName = code; }
            locale.name = locale.m_LocaleName + " (" + code + ")";
            return locale;
        }
    }

    [Serializable]
    public class LocalizedString
    {
        [SerializeField] string m_TableReference;
        [SerializeField] string m_TableEntryReference;

        public LocalizedString() { }
        public LocalizedString(string tableReference, string entryReference) { m_TableReference = tableReference; m_TableEntryReference = entryReference; }

        // Without arguments the entry comes back as written; with arguments it is formatted by SmartFormat.
        public string GetLocalizedString() => LocalizationSettings.StringDatabase.GetLocalizedString(m_TableReference, m_TableEntryReference);
    }

    [Serializable]
    public class LocalizedStringTable
    {
        [SerializeField] string m_TableReference;
        Action<StringTable> changed;

        public LocalizedStringTable() { }
        public LocalizedStringTable(string tableReference) { m_TableReference = tableReference; }
        public StringTable GetTable() => LocalizationSettings.StringDatabase.GetTable(m_TableReference);

        // A new handler gets the current table at once (tables load synchronously), then the new one on each locale change.
        public event Action<StringTable> TableChanged
        {
            add
            {
                if (changed == null) LocalizationSettings.LocaleChangedBeforeListeners += OnLocaleChanged;
                changed += value;
                value?.Invoke(GetTable());
            }
            remove
            {
                changed -= value;
                if (changed == null) LocalizationSettings.LocaleChangedBeforeListeners -= OnLocaleChanged;
            }
        }

        void OnLocaleChanged(Locale locale) => changed?.Invoke(GetTable());
    }
}

namespace UnityEngine.Localization.Components { internal static class NamespacePlaceholder { } }
namespace UnityEngine.Localization.Metadata { internal static class NamespacePlaceholder { } }
