/*
 * Maps the device's current culture to one of ten fixed language indexes and stores it in the
 * shared CurrentLanguageIndex. The remaining methods answer questions about that language for
 * spacing, line breaks and punctuation. SetupFirstTime is the only method here that writes the
 * index; until something assigns it, the index stays 0, which is English. Every predicate and
 * string helper reads CurrentLanguageIndex when called, so a language change affects their results
 * at once. The string helpers are extension methods that trim or append sentence-ending
 * punctuation depending on the language.
 */
using GalreNia;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    public static class LanguagesIndexes
    {
        /// <summary>
        /// Indexes run from 0 to 9, one per supported language. Every predicate compares
        /// CurrentLanguageIndex against these fields, so reassigning one changes which language
        /// each check matches.
        /// </summary>
        public static int ENGLISH_INDEX = 0;
        public static int PT_BR_INDEX = 1;
        public static int CHINESE_SIMPLIFIED_INDEX = 2;
        public static int CHINESE_TRADITIONAL_INDEX = 3;
        public static int FRENCH_INDEX = 4;
        public static int GERMAN_INDEX = 5;
        public static int JAPANESE_INDEX = 6;
        public static int KOREAN_INDEX = 7;
        public static int RUSSIAN_INDEX = 8;
        public static int SPANISH_INDEX = 9;

        /// <summary>
        /// Shared by all callers; holds 0, English, until SetupFirstTime or other code assigns it.
        /// </summary>
        public static int CurrentLanguageIndex = 0;
        /// <summary>
        /// Picks the index from CultureInfo.CurrentCulture, first by three-letter ISO code and, for
        /// Portuguese and Chinese, then by exact culture name. Any language not listed falls to
        /// English, e.g. "ita" for Italian.
        /// </summary>
        public static void SetupFirstTime()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;

            if (culture.ThreeLetterISOLanguageName == "por")
            {
                // Only the exact name "pt-BR" selects Portuguese; another Portuguese culture such
                // as "pt-PT" gets English.
                if(culture.Name == "pt-BR")
                {
                    CurrentLanguageIndex = PT_BR_INDEX;
                }
                else
                {
                    CurrentLanguageIndex = ENGLISH_INDEX;
                }
            }
            else if(culture.ThreeLetterISOLanguageName == "eng")
            {
                CurrentLanguageIndex = ENGLISH_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "fra")
            {
                CurrentLanguageIndex = FRENCH_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "deu")
            {
                CurrentLanguageIndex = GERMAN_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "spa")
            {
                CurrentLanguageIndex = SPANISH_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "jpn")
            {
                CurrentLanguageIndex = JAPANESE_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "rus")
            {
                CurrentLanguageIndex = RUSSIAN_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "kor")
            {
                CurrentLanguageIndex = KOREAN_INDEX;
            }
            else if (culture.ThreeLetterISOLanguageName == "zho")
            {
                // Only these three exact names select Simplified Chinese; any other Chinese
                // culture name, such as "zh-TW" or "zh-HK", selects Traditional.
                if (culture.Name == "zh-CHS" || culture.Name == "zh-CN" || culture.Name == "zh-SG") 
                {
                    CurrentLanguageIndex = CHINESE_SIMPLIFIED_INDEX;
                }
                else
                {
                    CurrentLanguageIndex = CHINESE_TRADITIONAL_INDEX;
                }
            }
            else
            {
                CurrentLanguageIndex = ENGLISH_INDEX;
            }
        }

        /// <summary>
        /// True for both Chinese variants, Japanese and Korean, which is the same set as
        /// IsLanguageWithoutSpacing.
        /// </summary>
        public static bool IsIgnoreLineBreakOnEffectFeedback()
        {
            return CurrentLanguageIndex == CHINESE_SIMPLIFIED_INDEX
                || CurrentLanguageIndex == CHINESE_TRADITIONAL_INDEX 
                || CurrentLanguageIndex == JAPANESE_INDEX 
                || CurrentLanguageIndex == KOREAN_INDEX;
            
        }

        public static bool IsCurrentLanguageSimplifiedChinese()
        {
            return CurrentLanguageIndex == CHINESE_SIMPLIFIED_INDEX;
        }

        public static bool IsCurrentLanguageTraditionalChinese()
        {
            return CurrentLanguageIndex == CHINESE_TRADITIONAL_INDEX;
        }

        public static bool IsCurrentLanguageKorean()
        {
            return CurrentLanguageIndex == KOREAN_INDEX;
        }

        public static bool IsCurrentLanguageJapanese()
        {
            return CurrentLanguageIndex == JAPANESE_INDEX;
        }

        public static bool IsCurrentLanguageRussian()
        {
            return CurrentLanguageIndex == RUSSIAN_INDEX;
        }

        public static bool IsCurrentLanguageFrench()
        {
            return CurrentLanguageIndex == FRENCH_INDEX;
        }

        public static bool IsCurrentLanguageGerman()
        {
            return CurrentLanguageIndex == GERMAN_INDEX;
        }

        public static bool IsCurrentLanguageSpanish()
        {
            return CurrentLanguageIndex == SPANISH_INDEX;
        }

        public static bool IsCurrentLanguageEnglish()
        {
            return CurrentLanguageIndex == ENGLISH_INDEX;
        }

        public static bool IsCurrentLanguagePortuguese()
        {
            return CurrentLanguageIndex == PT_BR_INDEX;
        }

        /// <summary>
        /// Covers Portuguese and Spanish only; French is not included.
        /// </summary>
        public static bool IsCurrentLanguageLatinLanguage()
        {
            return CurrentLanguageIndex == PT_BR_INDEX || CurrentLanguageIndex == SPANISH_INDEX;
        }

        /// <summary>
        /// The same check as IsLanguageWithoutSpacing, but without Korean.
        /// </summary>
        public static bool IsIgnoreSpacingOnSomeUI()
        {
            return CurrentLanguageIndex == CHINESE_SIMPLIFIED_INDEX
                 || CurrentLanguageIndex == CHINESE_TRADITIONAL_INDEX
                 || CurrentLanguageIndex == JAPANESE_INDEX;
        }

        public static bool IsLanguageWithoutSpacing()
        {
            return CurrentLanguageIndex == CHINESE_SIMPLIFIED_INDEX
                || CurrentLanguageIndex == CHINESE_TRADITIONAL_INDEX
                || CurrentLanguageIndex == JAPANESE_INDEX
                || CurrentLanguageIndex == KOREAN_INDEX;
        }

        /// <summary>
        /// Covers French and Spanish only.
        /// </summary>
        public static bool IsLanguageWithSpaceBeforePercentage()
        {
            return CurrentLanguageIndex == FRENCH_INDEX
                || CurrentLanguageIndex == SPANISH_INDEX;
        }

        /// <summary>
        /// Text must be non-empty, since Enumerable.Last throws on an empty sequence. If the last
        /// character is an ASCII comma or period, or one of the three CJK marks listed, the text
        /// goes through RemoveLast; otherwise it is returned as is. This check ignores the current
        /// language.
        /// </summary>
        public static string RemoveLastIfDotOrComma(this string text)
        {
            if(text.Last() == ',' || text.Last() == '.') //english
            {
                return text.RemoveLast();
            }
            else if(text.Last() == '、' || text.Last() == '。' || text.Last() == '，') //chinese/japanese sent
            {
                return text.RemoveLast();
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Calls RemoveLast for every language except Japanese, Korean and Traditional Chinese,
        /// including Simplified Chinese, and does not look at what the last character is.
        /// </summary>
        public static string RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese(this string text)
        {
            if (!IsCurrentLanguageJapanese() && !IsCurrentLanguageKorean() && !IsCurrentLanguageTraditionalChinese())
            {
                return text.RemoveLast();
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Uses the same language gate as the method above, but defers to RemoveLastIfDotOrComma,
        /// so only a trailing period or comma mark is trimmed.
        /// </summary>
        public static string RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(this string text)
        {
            if (!IsCurrentLanguageJapanese() && !IsCurrentLanguageKorean() && !IsCurrentLanguageTraditionalChinese())
            {
                return text.RemoveLastIfDotOrComma();
            }
            else
            {
                return text;
            }

        }

        /// <summary>
        /// Unlike the gate above, Traditional Chinese is trimmed here; only Japanese and Korean
        /// keep the text unchanged.
        /// </summary>
        public static string RemoveLastIfNotJapaneseNorKorean(this string text)
        {
            if (!IsCurrentLanguageJapanese() && !IsCurrentLanguageKorean())
            {
                return text.RemoveLast();
            }
            else
            {
                return text;
            }
        }
        /// <summary>
        /// Appends ending punctuation for the three languages the first removal gate leaves
        /// untouched. Japanese and Traditional Chinese get the ideographic full stop, and Korean
        /// gets an ASCII period. Every other language passes through unchanged.
        /// </summary>
        public static string AddDotIfJapaneseOrKoreanOrTraditionalChinese(this string text)
        {
            if (IsCurrentLanguageJapanese())
            {
                return text + "。";
            } 
            else if (IsCurrentLanguageTraditionalChinese())
            {
                return text + "。";
            }
            else if (IsCurrentLanguageKorean())
            {
                return text + ".";
            }
            else
            {
                return text;
            }
        }
    }

}
