/*
 * Shows a heart counter icon with a button. The end-of-battle and death states fade it in and make
 * the button clickable, hiding fades it out and disables the button, and the counter text mirrors
 * the heart value passed in.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
public class HeartPreviewIcon : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
    [SerializeField] private Button heartButton;

    [Header("Componenets")]
    [SerializeField] private TextMeshProUGUI heartCounterText;

    public void OnStartEndOfBattleState()
    {
        heartButton.interactable = true;
        fadeCanvasGroup.Fade(true);
    }
    public void OnHideHeartIcon()
    {
        heartButton.interactable = false;
        fadeCanvasGroup.Fade(false);
    }
    public void OnStartDeathState()
    {
        heartButton.interactable = true;
        fadeCanvasGroup.Fade(true);
    }

    public void OnUpdateCurrentHearts(int value)
    {
        heartCounterText.text = value.ToString();
    }

    public void TryOpenCorruptionMeterPanel()
    {
        // Invoking onClick only while the button is interactable keeps a shortcut from opening the
        // panel while the icon is hidden.
        if(heartButton.interactable == true)
        {
            heartButton.onClick.Invoke();
        }
    }

    public bool IsHeartButtonInteractable()
    {
        return heartButton.interactable == true;
    }
}
}
