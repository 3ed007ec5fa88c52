/*
 * Tweens a RectTransform's anchoredPosition with DOTween, from PositionStart to PositionEnd on
 * Play and back on PlayReverse, with per-direction easing and one shared Duration. With resetTween
 * set, the target first snaps to the origin point; otherwise the tween starts from wherever the
 * position currently is.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "CanvasTranslateFX", menuName = "Motion FX/CanvasTranslateFX")]
public class CanvasTranslateFX : BaseRectTransformFX
{
    [Header(header: "Tweening")]
    [SerializeField][Tooltip(tooltip: "How long is this motion (in seconds)?")] public float Duration = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing (forward).")] public Ease EasingForward = Ease.OutCirc;

    [SerializeField] [Tooltip(tooltip: "Animation easing (reverse).")] public Ease EasingReverse = Ease.OutCirc;

    [SerializeField]
    [Tooltip(tooltip: "Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header(header: "Positions")]
    [SerializeField] [Tooltip(tooltip: "Target anchoredPosition at start.")]
    public Vector2 PositionStart = Vector2.zero;

    [SerializeField] [Tooltip(tooltip: "Target anchoredPosition at end.")]
    public Vector2 PositionEnd = Vector2.zero;

    /// <summary>
    /// The tween is started and left running. The coroutine returns after one frame, and DOTween
    /// fires OnComplete later, when the motion ends.
    /// </summary>
    public override IEnumerator Play(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionStart);
        Tween(rectTransform, OnComplete, PositionEnd, EasingForward);
        yield return null;
    }

    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionEnd);
        Tween(rectTransform, OnComplete, PositionStart, EasingReverse);
        yield return null;
    }

    /// <summary>
    /// The Vector2 positions arrive widened to Vector3 with z 0 and are cast back, so only x and y
    /// matter. Example: PositionStart (0, -200) and PositionEnd (0, 0) slide a panel up 200 units
    /// over Duration.
    /// </summary>
    private void Tween(RectTransform rectTransform, UnityEvent OnComplete, Vector3 position, Ease easing)
    {
        DOTween
            .To(
                () => rectTransform.anchoredPosition,
                pos => rectTransform.anchoredPosition = pos,
                (Vector2)position,
                Duration
            )
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => { OnComplete?.Invoke(); });
    }

    private void TryReset(RectTransform rectTransform, Vector3 position)
    {
        if (resetTween) rectTransform.anchoredPosition = position;
    }
}
