/*
 * Tweens a Transform's world rotation with DOTween, from RotationStart to RotationEnd on Play and
 * back on PlayReverse, with per-direction easing and one Duration. With resetTween set, the target
 * first snaps to the origin rotation; otherwise it turns from where it is now.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "RotateFX", menuName = "Motion FX/RotateFX")]
public class RotateFX : BaseTransformFX
{
    [Header(header: "Tweening")]
    [SerializeField][Tooltip(tooltip: "How long is this motion (in seconds)?")] public float Duration = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing (forward).")] public Ease EasingForward = Ease.OutCirc;

    [SerializeField] [Tooltip(tooltip: "Animation easing (reverse).")] public Ease EasingReverse = Ease.OutCirc;

    [SerializeField]
    [Tooltip(tooltip: "Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header(header: "Rotations")]
    [SerializeField] [Tooltip(tooltip: "Target rotation at start.")]
    public Quaternion RotationStart = Quaternion.identity;

    [SerializeField] [Tooltip(tooltip: "Target rotation at end.")]
    public Quaternion RotationEnd = Quaternion.identity;

    public override IEnumerator Play(Transform transform, UnityEvent OnComplete)
    {
        TryReset(transform, RotationStart);
        Tween(transform, OnComplete, RotationEnd, EasingForward);
        yield return null;
    }

    public override IEnumerator PlayReverse(Transform transform, UnityEvent OnComplete)
    {
        TryReset(transform, RotationEnd);
        Tween(transform, OnComplete, RotationStart, EasingReverse);
        yield return null;
    }

    /// <summary>
    /// The target rotation is handed to DOTween as Euler angles, and the tween starts from the
    /// transform.rotation read when it begins. The coroutine does not wait for it; DOTween fires
    /// OnComplete at the end.
    /// </summary>
    private void Tween(Transform transform, UnityEvent OnComplete, Quaternion rotation, Ease easing)
    {
        DOTween
            .To(
                () => transform.rotation,
                rot => transform.rotation = rot,
                rotation.eulerAngles,
                Duration
            )
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => { OnComplete?.Invoke(); });
    }

    /// <summary>
    /// This sets world rotation, not localRotation, matching the property that Tween animates.
    /// </summary>
    private void TryReset(Transform transform, Quaternion rotation)
    {
        if (resetTween) transform.rotation = rotation;
    }
}
