/*
 * Fades a UI Image's alpha with DOTween, from OpacityStart to OpacityEnd on Play and the other way
 * on PlayReverse, with one shared Duration. Each call optionally snaps to the origin alpha, starts
 * the tween and yields a frame. DOTween raises OnComplete when the fade ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "FadeImageFX", menuName = "Motion FX/FadeImageFX")]
public class FadeImageFX : BaseImageFX
{
    [Header(header: "Tweening")]
    [SerializeField][Tooltip(tooltip: "How long is this motion (in seconds)?")] public float Duration = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing (forward).")] public Ease EasingForward = Ease.OutCirc;

    [SerializeField] [Tooltip(tooltip: "Animation easing (reverse).")] public Ease EasingReverse = Ease.OutCirc;

    [SerializeField]
    [Tooltip(tooltip: "Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    /// <summary>
    /// These are alpha values in Unity's 0 to 1 colour range. The defaults, 1 then 0, fade an image
    /// out on Play and in on PlayReverse.
    /// </summary>
    [Header(header: "Opacity")]
    [SerializeField] [Tooltip(tooltip: "Target opacity at start.")]
    public float OpacityStart = 1f;

    [SerializeField] [Tooltip(tooltip: "Target opacity at end.")]
    public float OpacityEnd = 0;

    public override IEnumerator Play(Image image, UnityEvent OnComplete)
    {
        TryReset(image, OpacityStart);
        Tween(image, OnComplete, OpacityEnd, EasingForward);
        yield return null;
    }

    public override IEnumerator PlayReverse(Image image, UnityEvent OnComplete)
    {
        TryReset(image, OpacityEnd);
        Tween(image, OnComplete, OpacityStart, EasingReverse);
        yield return null;
    }

    /// <summary>
    /// The getter reads the alpha when the tween starts. So with resetTween off, a reverse begun
    /// mid-fade at 0.4 goes from 0.4 to 1 over the full Duration.
    /// </summary>
    private void Tween(Image image, UnityEvent OnComplete, float opacity, Ease easing)
    {
        DOTween.To(
                () => image.color.a,
                value => image.SetAlpha(value),
                opacity,
                Duration
            )
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => { OnComplete?.Invoke(); });
    }

    private void TryReset(Image image, float opacity)
    {
        if (resetTween) image.SetAlpha(opacity);
    }
}
