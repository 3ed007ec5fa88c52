// Stand-in for Unity Localization string tables (UnityEngine.Localization.Tables), loaded from data/Localization/<table>.<locale>.csv ("key,value" lines).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Localization.Tables
{
    public class StringTableEntry
    {
        public StringTableEntry(string key, string value) { Key = key; Value = value; }
        public string Key { get; }
        public string Value { get; set; }
        public string LocalizedValue => Value;
        /// <summary>
        /// Every value goes through SmartFormat in this stub. Unity applies SmartFormat only to
        /// entries marked as smart, and uses string.Format for the others when arguments are given.
        /// </summary>
        public string GetLocalizedString(params object[] args) => SmartFormat.Smart.Format(Value, args);
    }

    public class StringTable
    {
        readonly Dictionary<string, StringTableEntry> entries = new Dictionary<string, StringTableEntry>();

        public StringTable(string tableCollectionName, LocaleIdentifier localeIdentifier) { TableCollectionName = tableCollectionName; LocaleIdentifier = localeIdentifier; }
        public string TableCollectionName { get; }
        public LocaleIdentifier LocaleIdentifier { get; }

        // A missing key gives null, as in Unity.
        public StringTableEntry this[string key] => GetEntry(key);
        public StringTableEntry GetEntry(string key) => key != null && entries.TryGetValue(key, out var e) ? e : null;
        public StringTableEntry AddEntry(string key, string value) => entries[key] = new StringTableEntry(key, value);

        // Missing file: an empty table. Values may be double-quoted ("" for a quote, line breaks allowed); unquoted values run to the end of the line.
        internal static StringTable Load(string file, string tableName, LocaleIdentifier locale)
        {
            var table = new StringTable(tableName, locale);
            if (!File.Exists(file)) return table;
            string text = File.ReadAllText(file);
            int i = 0;
            while (i < text.Length)
            {
                string key = ReadField(text, ref i, false);
                string value = null;
                if (i < text.Length && text[i] == ',') { i++; value = ReadField(text, ref i, true); }
                while (i < text.Length && text[i] != '\n') i++;
                i++;
                if (key.Length > 0) table.AddEntry(key, value ?? "");
            }
            return table;
        }

        static string ReadField(string text, ref int i, bool toLineEnd)
        {
            var sb = new StringBuilder();
            if (i < text.Length && text[i] == '"')
            {
                for (i++; i < text.Length; i++)
                {
                    if (text[i] != '"') sb.Append(text[i]);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { sb.Append('"'); i++; }
                    else { i++; break; }
                }
                while (i < text.Length && text[i] != '\n' && (toLineEnd || text[i] != ',')) i++;
                return sb.ToString();
            }
            while (i < text.Length && text[i] != '\n' && (toLineEnd || text[i] != ',')) sb.Append(text[i++]);
            return sb.ToString().TrimEnd('\r');
        }
    }
}
