/*
 * Holds three font assets set in the inspector, for simplified Chinese, traditional Chinese and
 * Japanese. They are exposed read-only so LanguagesDropdown can give those list items their own
 * font.
 */
using UnityEngine;
using TMPro;

namespace Astrea
{
    public class LanguagesDropdownFontAssets : MonoBehaviour
    {
        [SerializeField] private TMP_FontAsset simplifiedChineseLanguageDropdownFontAsset;
        public TMP_FontAsset SimplifiedChineseLanguageDropdownFontAsset => simplifiedChineseLanguageDropdownFontAsset;

        [SerializeField] private TMP_FontAsset traditionalChineseLanguageDropdownFontAsset;
        public TMP_FontAsset TraditionalChineseLanguageDropdownFontAsset => traditionalChineseLanguageDropdownFontAsset;

        [SerializeField] private TMP_FontAsset japaneseLanguageDropdownFontAsset;
        public TMP_FontAsset JapaneseLanguageDropdownFontAsset => japaneseLanguageDropdownFontAsset;
    }
}
