/*
 * Opens and closes the hearts preview. Showing activates the corruption meter canvas, builds the
 * hearts, and fills this rune panel from the runes of the initializer found through the
 * GameObjectReference. It then enables each rune's action button, hands joystick input the rune
 * list and registers a close shortcut with InputManager. Hiding fades out first and only then
 * resets rune slots, stores rune instances and clears isOpened and the shortcut.
 */
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
public class HeartPreviewPanel : MonoBehaviour
{
    [Header("Components")]
    [SerializeField] PlayerHearts playerHearts;
    [SerializeField] GameObject playerCorruptionMeterCanvas;
    [SerializeField] Astrea.BattleActions.RunesPanel runesPanel;
    [SerializeField] Astrea.BattleActions.RunesPanelInitializer runesPanelInitializer;
    [SerializeField] FadeCanvasGroup fadeCanvasGroup;
    [SerializeField] GameObjectReference runesPanelGameObjectReference;
    [SerializeField] UnityEngine.UI.Button backButton;

    /// <summary>
    /// True from show until the fade-out finishes; gates OnEscapePress.
    /// </summary>
    bool isOpened;

    public void OnShowHeartsPreview()
    {
        isOpened = true;
        playerCorruptionMeterCanvas.SetActive(true);
        playerHearts.InitializeHearts();
        runesPanelInitializer.Initialize(runesPanelGameObjectReference.value.GetComponent<Astrea.BattleActions.RunesPanelInitializer>().Runes);
        var runeInstances = runesPanel.runeInstances;
        for (int i = 0; i < runeInstances.Count; i++)
        {
            if (runeInstances[i] != null)
            {
                runesPanel.ToggleRuneSlotSprite(false, i);
                // Records each rune's current local position as its enabled position before its
                // action button is turned on.
                runeInstances[i].SetEnabledPosition(runeInstances[i].gameObject.transform.localPosition);
                runeInstances[i].OnToggleActionButton(true);
            }
        }
        ReferenceSingleton<InputManager>.Instance.InitializeHeartPreviewJoystickInput(runeInstances);
        fadeCanvasGroup.Fade(true);
        ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = ()=>ShortcutButtonPressedClosePanel();
    }

    void ShortcutButtonPressedClosePanel()
    {
        OnEscapePress();
    }

    public void OnHideHeartsPreview()
    {
        // Cleanup runs as the fade callback, so the panel stays populated while it is still
        // visible.
        fadeCanvasGroup.Fade(false,AfterFadeAction);
    }

    void AfterFadeAction()
    {
        var runeInstances = runesPanel.runeInstances;
        for (int i = 0; i < runeInstances.Count; i++)
        {
            if (runeInstances[i] != null)
            {
                runesPanel.DisableRuneSlotSprite(i);
            }
        }

        runesPanelInitializer.StorageRuneInstances();
        playerCorruptionMeterCanvas.SetActive(false);
        isOpened = false;
        ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = null;
    }

    public void OnEscapePress()
    {
        // Closing goes through the back button's onClick, and only while that button is active and
        // the panel is open, so escape and the shortcut behave exactly like pressing back.
        if (backButton.gameObject.activeSelf == false) return;
        if (!isOpened) return;
        backButton.onClick.Invoke();
    }
}
}
