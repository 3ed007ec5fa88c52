/*
 * Styles a menu button on hover by enabling its images and switching the text to the hover font,
 * and restores the default look on exit. OnClick resets the style before invoking onClick, so the
 * button is back in its default look when the handlers run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class PauseMenuButton : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] List<Image> imagesToToggle = new List<Image>();
    [SerializeField] TMP_Text buttonText;

    [Header("Style")]
    [SerializeField] TMP_FontAsset fontDefault;
    [SerializeField] TMP_FontAsset fontHover;

    [SerializeField] UnityEvent onClick;


    public void OnClick()
    {
        OnPointerExit();
        onClick?.Invoke();
    }

    public void OnPointerEnter()
    {
        ToggleImages(true);
        buttonText.font = fontHover;
    }

    public void OnPointerExit()
    {
        ToggleImages(false);
        buttonText.font = fontDefault;
    }

    /// <summary>
    /// Sets every listed Image to the same enabled state.
    /// </summary>
    void ToggleImages(bool enabled)
    {
        for (int i = 0; i < imagesToToggle.Count; i++)
        {
            imagesToToggle[i].enabled = enabled;
        }
    }
}
