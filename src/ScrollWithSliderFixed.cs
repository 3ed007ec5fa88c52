/*
 * Keeps a Scrollbar and a ScrollRect's vertical position in sync in both directions, with the
 * value inverted: slider 0 means vertical position 1. The listeners are added on enable and
 * removed on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollWithSliderFixed : MonoBehaviour
{
    [SerializeField] private ScrollRect Rect;
    [SerializeField] private Scrollbar ScrollSlider;

    private void OnEnable()
    {
        ScrollSlider.onValueChanged.AddListener(UpdateScrollPosition);
        Rect.onValueChanged.AddListener(UpdateSliderValue);
    }

    private void OnDisable()
    {
        ScrollSlider.onValueChanged.RemoveListener(UpdateScrollPosition);
        Rect.onValueChanged.RemoveListener(UpdateSliderValue);
    }

    private void UpdateScrollPosition(float value)
    {
        Rect.verticalNormalizedPosition = 1f - value;
    }

    private void UpdateSliderValue(Vector2 scrollPosition)
    {
        // SetValueWithoutNotify keeps this update from firing the slider's event, which would call
        // UpdateScrollPosition again.
        ScrollSlider.SetValueWithoutNotify(1 - scrollPosition.y);
    }
}
