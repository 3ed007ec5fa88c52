// Stand-in for Unity Localization settings (UnityEngine.Localization.Settings): selected locale, available locales and the string database.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Localization.Tables;

namespace UnityEngine.Localization.Settings
{
    public static class LocalizationSettings
    {
        static Locale selected;

        public static LocalesProvider AvailableLocales { get; } = new LocalesProvider();
        public static LocalizedStringDatabase StringDatabase { get; } = new LocalizedStringDatabase();

        public static event Action<Locale> SelectedLocaleChanged;
        // Localized tables refresh here, before SelectedLocaleChanged listeners run.
        internal static event Action<Locale> LocaleChangedBeforeListeners;

        // Defaults to "en"; setting a different locale raises SelectedLocaleChanged.
        public static Locale SelectedLocale
        {
            get => selected ??= AvailableLocales.GetLocale("en");
            set
            {
                if (value == null || ReferenceEquals(value, SelectedLocale)) return;
                selected = value;
                LocaleChangedBeforeListeners?.Invoke(value);
                SelectedLocaleChanged?.Invoke(value);
            }
        }

        // Reset destroys the locale assets, so the locales are made anew and "en" is selected again.
        internal static void ResetState() { selected = null; AvailableLocales.Clear(); }
    }

    // Locales are the codes found in the string table file names (<table>.<code>.csv), "en" at least.
    public class LocalesProvider
    {
        List<Locale> locales;

        internal void Clear() => locales = null;

        public List<Locale> Locales
        {
            get
            {
                if (locales != null) return locales;
                var codes = new SortedSet<string>(StringComparer.Ordinal) { "en" };
                string dir = LocalizedStringDatabase.TablesFolder;
                if (Directory.Exists(dir))
                    foreach (var file in Directory.GetFiles(dir, "*.csv"))
                    {
                        string stem = Path.GetFileNameWithoutExtension(file);
                        int dot = stem.LastIndexOf('.');
                        if (dot > 0 && dot < stem.Length - 1) codes.Add(stem.Substring(dot + 1));
                    }
                locales = new List<Locale>();
                foreach (var code in codes) locales.Add(Locale.CreateLocale(code));
                return locales;
            }
        }

        // A code with no table files is added on first request (its lookups then give markers).
        public Locale GetLocale(string code)
        {
            foreach (var l in Locales)
                if (string.Equals(l.Identifier.Code, code, StringComparison.OrdinalIgnoreCase)) return l;
            var locale = Locale.CreateLocale(code);
            locales.Add(locale);
            return locale;
        }
    }

    public class LocalizedStringDatabase
    {
        internal static string TablesFolder => Path.Combine(Resources.DataRoot, "Localization");
        readonly Dictionary<string, StringTable> tables = new Dictionary<string, StringTable>();

        public StringTable GetTable(string tableReference) => GetTable(tableReference, null);
        public StringTable GetTable(string tableReference, Locale locale)
        {
            string code = (locale ?? LocalizationSettings.SelectedLocale).Identifier.Code;
            string file = Path.Combine(TablesFolder, tableReference + "." + code + ".csv");
            if (!tables.TryGetValue(file, out var table))
                tables[file] = table = StringTable.Load(file, tableReference, new LocaleIdentifier(code));
            return table;
        }

        // A missing table or entry gives "[No translation: <table>/<entry>]".
        public string GetLocalizedString(string tableReference, string tableEntryReference, params object[] arguments)
        {
            var entry = GetTable(tableReference).GetEntry(tableEntryReference);
            if (entry == null) return "[No translation: " + tableReference + "/" + tableEntryReference + "]";
            return arguments == null || arguments.Length == 0 ? entry.Value : entry.GetLocalizedString(arguments);
        }
    }
}
