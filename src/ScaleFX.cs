/*
 * Tweens a Transform's localScale with DOTween between ScaleStart and ScaleEnd. Forward and
 * reverse each have their own duration, easing and reset flag. Each call optionally snaps to the
 * origin scale, starts the tween and yields one frame. DOTween raises OnComplete when the scaling
 * ends.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "ScaleFX", menuName = "Motion FX/ScaleFX")]
public class ScaleFX : BaseTransformFX
{
    /// <summary>
    /// With the defaults, zero to one, Play grows an object from nothing to its normal size.
    /// </summary>
    [Header(header: "Scales")]
    [SerializeField] [Tooltip(tooltip: "Target scale at start")]
    public Vector3 ScaleStart = Vector3.zero;

    [SerializeField] [Tooltip(tooltip: "Target scale at end")]
    public Vector3 ScaleEnd = Vector3.one;

    [Header(header: "Tweening - Play Forward")]
    [SerializeField][Tooltip(tooltip: "How long is this motion (in seconds)?")] public float DurationForward = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing.")] public Ease EasingForward = Ease.OutCirc;

    [SerializeField]
    [Tooltip(tooltip: "Resets value to 'ScaleStart' before playing (instead of tweening midway).")]
    public bool resetTweenForward = true;

    [Header(header: "Tweening - Play Reverse")]
    [SerializeField][Tooltip(tooltip: "How long is this motion (in seconds)?")] public float DurationReverse = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing.")] public Ease EasingReverse = Ease.OutCirc;

    [SerializeField]
    [Tooltip(tooltip: "Resets value to 'ScaleEnd' before playing (instead of tweening midway).")]
    public bool resetTweenReverse = true;

    /// <summary>
    /// Example: with resetTweenForward off and the object at scale 0.4, Play goes from 0.4 to 1
    /// over the full DurationForward, not a shortened time.
    /// </summary>
    public override IEnumerator Play(Transform transform, UnityEvent OnComplete)
    {
        if (resetTweenForward) Reset(transform, ScaleStart);
        Tween(transform, OnComplete, ScaleEnd, EasingForward, DurationForward);
        yield return null;
    }

    public override IEnumerator PlayReverse(Transform transform, UnityEvent OnComplete)
    {
        if (resetTweenReverse) Reset(transform, ScaleEnd);
        Tween(transform, OnComplete, ScaleStart, EasingReverse, DurationReverse);
        yield return null;
    }

    /// <summary>
    /// The getter reads localScale when the tween starts, which is why a skipped reset continues
    /// from the current scale.
    /// </summary>
    private void Tween(Transform transform, UnityEvent OnComplete, Vector3 scale, Ease easing, float duration)
    {
        DOTween
            .To(
                () => transform.localScale,
                s => transform.localScale = s,
                scale,
                duration
            )
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => { OnComplete?.Invoke(); });
    }

    /// <summary>
    /// This is a plain setter that runs only when the current direction's reset flag is on.
    /// </summary>
    private void Reset(Transform transform, Vector3 scale)
    {
        transform.localScale = scale;
    }
}
