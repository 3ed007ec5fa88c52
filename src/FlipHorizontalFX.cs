/*
 * Spins a Transform about Y from one angle to another after an optional delay. Play and
 * PlayReverse pass the angles to the nested Tween coroutine in opposite order. That coroutine
 * snaps to the start angle, waits, then drives a 0 to 1 DOTween value whose updates set the
 * rotation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenuAttribute(fileName = "FlipHorizontalFX", menuName = "Motion FX/FlipHorizontalFX")]
public class FlipHorizontalFX : BaseTransformFX
{
    [SerializeField]
    [Tooltip(tooltip: "Base Delay - How long to wait before start playing (in seconds)?")]
    public float Delay;
    [SerializeField]
    [Tooltip(tooltip: "Extra Delay - Additional delay (for editor conveniency)")]
    public float ExtraDelay;

    /// <summary>
    /// Example: Delay 0.5 plus ExtraDelay 0.25 waits 0.75 seconds.
    /// </summary>
    float TotalDelay
    {
        get
        {
            return Delay + ExtraDelay;
        }
    }
    [Header(header: "Tweening")]
    [SerializeField]
    [Tooltip(tooltip: "How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField] [Tooltip(tooltip: "Animation easing (forward).")] public Ease EasingForward = Ease.OutCirc;

    [SerializeField] [Tooltip(tooltip: "Animation easing (reverse).")] public Ease EasingReverse = Ease.OutCirc;

    [Header(header: "Rotations")]
    [SerializeField] [Tooltip(tooltip: "Target angle at start.")]
    public float AngleStart = 0f;

    [SerializeField] [Tooltip(tooltip: "Target angle at end.")]
    public float AngleEnd = 360f;

    public override IEnumerator Play(Transform transform, UnityEvent OnComplete)
    {

        // Yielding the nested coroutine makes Play last through the delay. OnComplete comes later,
        // from the tween.
        yield return Tween(transform, OnComplete, AngleStart, AngleEnd, EasingForward);

        yield return null;
    }

    public override IEnumerator PlayReverse(Transform transform, UnityEvent OnComplete)
    {
        yield return Tween(transform, OnComplete, AngleEnd, AngleStart, EasingReverse);
        yield return null;
    }

    private IEnumerator Tween(Transform transform, UnityEvent OnComplete, float angleStart, float angleEnd, Ease easing)
    {
        float t = 0f;

        // This snap always happens, before the delay, so the object waits at the start angle.
        transform.rotation = Quaternion.Euler(0f, angleStart, t);

        if (TotalDelay > 0) yield return new WaitForSeconds(TotalDelay);

        DOTween
            .To(() => t, value => t = value, 1f, Duration)
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnUpdate(() =>
            {
                // Lerping the angle lets 0 to 360 make a full turn, even though both ends are the
                // same orientation. Example: t 0.5 gives 180 degrees. Mathf.Lerp clamps t, so
                // overshooting eases stop at the end angle.
                transform.rotation = Quaternion.Euler(0f, Mathf.Lerp(angleStart, angleEnd, t), 0f);
            })
            .OnComplete(() => { OnComplete?.Invoke(); });
    }
}
