using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Colours key words of a description with rich-text colour tags: effect names in the
    /// effect's colour, tag names, battle action names, and the purify and corrupt words. Text
    /// already inside a colour tag or inside a tag's brackets is left alone, so the passes can run
    /// one after another on the same description.
    /// </summary>
    public class TintWordHandler : MonoBehaviour
    {
        [Header("Colors")]
        [SerializeField] private Color tagColor = Color.white;
        [SerializeField] private Color battleActionColor = Color.white;
        [SerializeField] private Color purifyColor = Color.white;
        [SerializeField] private Color corruptColor = Color.white;

        [Header("Localization IDs")]
        [SerializeField] private string[] purifyWordIDs = new string[0];
        [SerializeField] private string[] corruptWordIDs = new string[0];

        private const string colorCloseTag = "</color>";

        private LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

        /// <summary>
        /// Effect names and their other conjugations take the effect's colour; tag names take the
        /// tag colour, except tags marked not to tint. With tintWholeWordOnlyGerman set and German
        /// on, a match inside a compound word colours the whole word.
        /// </summary>
        public string GetTintedDescriptionWithTags(string description, Effect[] effects, Tag[] tags, bool tintWholeWordOnlyGerman)
        {
            bool wholeWord = tintWholeWordOnlyGerman && LanguagesIndexes.IsCurrentLanguageGerman();
            List<KeyValuePair<string, Color>> words = new List<KeyValuePair<string, Color>>();

            if (effects != null)
            {
                for (int i = 0; i < effects.Length; i++)
                {
                    Effect effect = effects[i];
                    if (effect == null)
                    {
                        continue;
                    }

                    Color color = effect.EnableColorReference ? effect.EffectColorReference.Value : effect.EffectColor;
                    words.Add(new KeyValuePair<string, Color>(effect.GetEffectName(), color));

                    string[] conjugationIDs = effect.EffectDifferentConjugationID;
                    if (conjugationIDs != null)
                    {
                        for (int j = 0; j < conjugationIDs.Length; j++)
                        {
                            words.Add(new KeyValuePair<string, Color>(localizationManager.GetLocalizedString(conjugationIDs[j]), color));
                        }
                    }
                }
            }

            if (tags != null)
            {
                for (int i = 0; i < tags.Length; i++)
                {
                    Tag tag = tags[i];
                    if (tag == null || tag.DontTintDescription)
                    {
                        continue;
                    }

                    words.Add(new KeyValuePair<string, Color>(tag.GetTagName(), tagColor));

                    string[] conjugationIDs = tag.TagDifferentConjugationID;
                    if (conjugationIDs != null)
                    {
                        for (int j = 0; j < conjugationIDs.Length; j++)
                        {
                            words.Add(new KeyValuePair<string, Color>(tag.GetTagDifferentConjugation(j), tagColor));
                        }
                    }
                }
            }

            return TintWords(description, words, wholeWord);
        }

        public string GetTintedDescriptionPurifyCorrupt(string description)
        {
            List<KeyValuePair<string, Color>> words = new List<KeyValuePair<string, Color>>();

            for (int i = 0; i < purifyWordIDs.Length; i++)
            {
                words.Add(new KeyValuePair<string, Color>(localizationManager.GetLocalizedString(purifyWordIDs[i]), purifyColor));
            }

            for (int i = 0; i < corruptWordIDs.Length; i++)
            {
                words.Add(new KeyValuePair<string, Color>(localizationManager.GetLocalizedString(corruptWordIDs[i]), corruptColor));
            }

            return TintWords(description, words, false);
        }

        /// <summary>
        /// Colours the name of a battle action quoted in a description.
        /// </summary>
        public string GetTintedDescription(string description, string actionName)
        {
            List<KeyValuePair<string, Color>> words = new List<KeyValuePair<string, Color>>();
            words.Add(new KeyValuePair<string, Color>(actionName, battleActionColor));

            return TintWords(description, words, false);
        }

        /// <summary>
        /// Longer words go first, so a name that contains another ("Greater Shield" and "Shield")
        /// is coloured as a whole.
        /// </summary>
        private string TintWords(string description, List<KeyValuePair<string, Color>> words, bool wholeWord)
        {
            if (string.IsNullOrEmpty(description))
            {
                return description;
            }

            words.Sort((a, b) => (b.Key ?? "").Length.CompareTo((a.Key ?? "").Length));

            for (int i = 0; i < words.Count; i++)
            {
                if (!string.IsNullOrEmpty(words[i].Key))
                {
                    description = TintWord(description, words[i].Key, words[i].Value, wholeWord);
                }
            }

            return description;
        }

        /// <summary>
        /// Case-insensitive, every occurrence outside brackets and outside text already coloured.
        /// </summary>
        private string TintWord(string text, string word, Color color, bool wholeWord)
        {
            string openTag = "<color=#" + ToHex(color) + ">";
            StringBuilder result = new StringBuilder();
            int colorDepth = 0;
            int i = 0;

            while (i < text.Length)
            {
                if (text[i] == '<')
                {
                    int close = text.IndexOf('>', i);
                    if (close < 0)
                    {
                        result.Append(text, i, text.Length - i);
                        break;
                    }

                    string richTag = text.Substring(i, close - i + 1);
                    if (richTag.StartsWith("<color", System.StringComparison.OrdinalIgnoreCase))
                    {
                        colorDepth++;
                    }
                    else if (richTag.Equals(colorCloseTag, System.StringComparison.OrdinalIgnoreCase) && colorDepth > 0)
                    {
                        colorDepth--;
                    }

                    result.Append(richTag);
                    i = close + 1;
                    continue;
                }

                if (colorDepth == 0 && string.Compare(text, i, word, 0, word.Length, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    int start = i;
                    int end = i + word.Length;

                    if (wholeWord)
                    {
                        // Back to where the word began in the text already copied, and on to its
                        // end in the rest.
                        int wordStartInResult = result.Length;
                        while (wordStartInResult > 0 && char.IsLetter(result[wordStartInResult - 1]))
                        {
                            wordStartInResult--;
                        }
                        string prefix = result.ToString(wordStartInResult, result.Length - wordStartInResult);
                        result.Length = wordStartInResult;

                        while (end < text.Length && char.IsLetter(text[end]))
                        {
                            end++;
                        }

                        result.Append(openTag).Append(prefix).Append(text, start, end - start).Append(colorCloseTag);
                    }
                    else
                    {
                        result.Append(openTag).Append(text, start, end - start).Append(colorCloseTag);
                    }

                    i = end;
                    continue;
                }

                result.Append(text[i]);
                i++;
            }

            return result.ToString();
        }

        private static string ToHex(Color color)
        {
            return Mathf.RoundToInt(Mathf.Clamp01(color.r) * 255f).ToString("X2")
                + Mathf.RoundToInt(Mathf.Clamp01(color.g) * 255f).ToString("X2")
                + Mathf.RoundToInt(Mathf.Clamp01(color.b) * 255f).ToString("X2");
        }
    }
}
