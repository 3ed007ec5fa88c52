/*
 * Fades a TextMeshProUGUI's alpha with DOTween, from OpacityStart to OpacityEnd on Play and back
 * on PlayReverse, with per-direction easing and one shared Duration. The coroutine starts the
 * tween and yields a frame. DOTween raises OnComplete when the fade ends.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "TextMeshFadeFX", menuName = "Motion FX/TextMeshFadeFX")]
public class TextMeshFadeFX : BaseTextMeshFX
{
    [Header(header: "Tweening")]
    [SerializeField][Tooltip(tooltip: "How long is this motion (in seconds)?")] public float Duration = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing (forward).")] public Ease EasingForward = Ease.OutCirc;

    [SerializeField] [Tooltip(tooltip: "Animation easing (reverse).")] public Ease EasingReverse = Ease.OutCirc;

    [SerializeField]
    [Tooltip(tooltip: "Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    /// <summary>
    /// Both values are in the 0 to 1 range of TextMesh Pro's alpha property. The defaults fade text
    /// out on Play and in on PlayReverse.
    /// </summary>
    [Header(header: "Opacity")]
    [SerializeField] [Tooltip(tooltip: "Target opacity at start.")]
    public float OpacityStart = 1f;

    [SerializeField] [Tooltip(tooltip: "Target opacity at end.")]
    public float OpacityEnd = 0;

    public override IEnumerator Play(TextMeshProUGUI textMesh, UnityEvent OnComplete)
    {
        TryReset(textMesh, OpacityStart);
        Tween(textMesh, OnComplete, OpacityEnd, EasingForward);
        yield return null;
    }

    public override IEnumerator PlayReverse(TextMeshProUGUI textMesh, UnityEvent OnComplete)
    {
        TryReset(textMesh, OpacityEnd);
        Tween(textMesh, OnComplete, OpacityStart, EasingReverse);
        yield return null;
    }

    /// <summary>
    /// This tweens the component-wide alpha read at tween start. Example: with resetTween off and
    /// alpha at 0.3, PlayReverse goes from 0.3 to 1 over the full Duration.
    /// </summary>
    private void Tween(TextMeshProUGUI textMesh, UnityEvent OnComplete, float opacity, Ease easing)
    {
        DOTween.To(
                () => textMesh.alpha,
                value => textMesh.alpha = value,
                opacity,
                Duration
            )
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => { OnComplete?.Invoke(); });
    }

    private void TryReset(TextMeshProUGUI textMesh, float opacity)
    {
        // With resetTween off this is skipped, and the fade continues from the current alpha.
        if (resetTween) textMesh.alpha = opacity;
    }
}
