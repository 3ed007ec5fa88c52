/*
 * Fills a TMP_Dropdown with localized texts from a serialized list, and rebuilds them when the
 * selected locale changes. Initialize must run first, because it caches the dropdown that
 * ChangedLocale writes to and subscribes to the locale event.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class DropdownLocalizer : MonoBehaviour
{
    #region MemberVariables
    [SerializeField] private List<LocalizedString> dropdownOptions;
    private TMP_Dropdown tmpDropdown;
    private Locale currentLocale;
    #endregion

    #region Properties
    public List<LocalizedString> DropdownOptions
    {
        get
        {
            return dropdownOptions;
        }
    }
    #endregion

    #region Methods
    public void Initialize()
    {
        tmpDropdown = GetComponent<TMP_Dropdown>();

        List<TMP_Dropdown.OptionData> tempOptions = new List<TMP_Dropdown.OptionData>();

        // Options keep the list order, so option i shows dropdownOptions[i].
        for (int i = 0; i < dropdownOptions.Count; i++)
        {
            tempOptions.Add(new(dropdownOptions[i].GetLocalizedString()));
        }

        tmpDropdown.options = tempOptions;
        LocalizationSettings.SelectedLocaleChanged += ChangedLocale;
    }

    private void ChangedLocale(Locale newLocale)
    {
        // Initialize does not set currentLocale, so the first change event always rebuilds; a
        // repeated event for the same locale is skipped.
        if (currentLocale == newLocale)
        {
            return;
        }

        currentLocale = newLocale;

        List<TMP_Dropdown.OptionData> tempOptions = new List<TMP_Dropdown.OptionData>();

        for (int i = 0; i < dropdownOptions.Count; i++)
        {
            tempOptions.Add(new(dropdownOptions[i].GetLocalizedString()));
        }

        tmpDropdown.options = tempOptions;
    }

    public void SetDroptdownOptions(List<LocalizedString> newDropdown)
    {
        // Copies into the existing list instead of replacing it. The dropdown texts only change on
        // the next Initialize or locale change.
        dropdownOptions.Clear();
        for (int i = 0; i < newDropdown.Count; i++)
        {
            dropdownOptions.Add(newDropdown[i]);
        }
    }
    #endregion
}
