/*
 * Switches whether a UI Image receives pointer raycasts: on for Play, off for PlayReverse. The
 * change and OnComplete both happen before the one-frame yield.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "EnableImageRaycastFX", menuName = "Motion FX/EnableImageRaycastFX")]
public class EnableImageRaycastFX : BaseImageFX
{
    public override IEnumerator Play(Image image, UnityEvent OnComplete)
    {
        image.raycastTarget = true;
        OnComplete?.Invoke();
        yield return null;
    }

    public override IEnumerator PlayReverse(Image image, UnityEvent OnComplete)
    {
        image.raycastTarget = false;
        OnComplete?.Invoke();
        yield return null;
    }
}
