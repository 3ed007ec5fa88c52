/*
 * A TMP_Dropdown that gives certain language entries their own font. counter tracks which option
 * each created item belongs to. Items at the simplified Chinese, traditional Chinese and Japanese
 * indexes get the matching font from a LanguagesDropdownFontAssets component on the same
 * GameObject.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class LanguagesDropdown : TMP_Dropdown
    {
        private LanguagesDropdownFontAssets languagesDropdownFontAssets;

        private int counter = 0;

        protected override void Awake()
        {
            base.Awake();
            languagesDropdownFontAssets = GetComponent<LanguagesDropdownFontAssets>();
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // Resetting before the base call, which opens the list, makes the first item created
            // count as index 0.
            counter = 0;

            base.OnPointerClick(eventData);
        }

        protected override DropdownItem CreateItem(DropdownItem itemTemplate)
        {
            var temp = Instantiate(itemTemplate);

            if (counter == LanguagesIndexes.CHINESE_SIMPLIFIED_INDEX)
            {
                temp.text.font = languagesDropdownFontAssets.SimplifiedChineseLanguageDropdownFontAsset;
            }
            else if(counter == LanguagesIndexes.CHINESE_TRADITIONAL_INDEX)
            {
                temp.text.font = languagesDropdownFontAssets.TraditionalChineseLanguageDropdownFontAsset;
            }
            else if (counter == LanguagesIndexes.JAPANESE_INDEX)
            {
                temp.text.font = languagesDropdownFontAssets.JapaneseLanguageDropdownFontAsset;
            }

            // Every item is counted, including those that keep the template font, so the counter
            // stays aligned with the option order.
            counter++;

            return temp;
        }
    }
}
