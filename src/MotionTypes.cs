/*
 * Defines motion effects as ScriptableObject assets that act on a UI target through coroutine Play
 * and PlayReverse methods. The generic bases only log an error, so each concrete effect overrides
 * both, and the empty Base*FX classes fix the target type. The two tween effects optionally snap
 * to a start state, then start DOTween tweens and return after one frame. They report the end
 * through the UnityEvent once the tween completes. The polygon effect instead places the target on
 * one vertex of a regular polygon at once and steps a vertex counter kept on the asset.
 */
using System.Collections;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class AbstractMotionFX<T> : ScriptableObject
{
    /// <summary>
    /// Default for effects that don't override Play: logs the effect type and asset name, then ends
    /// after one frame.
    /// </summary>
    public virtual IEnumerator Play(T target, UnityEvent OnComplete = null)
    {
        Debug.LogError(string.Format("Play not implemented at {0} ({1})", GetType(), this.name));
        yield return null;
    }
}

public abstract class AbstractReversibleMotionFX<T> : AbstractMotionFX<T>
{
    public override IEnumerator Play(T target, UnityEvent OnComplete = null)
    {
        base.Play(target, OnComplete);
        yield return null;
    }

    public virtual IEnumerator PlayReverse(T target, UnityEvent OnComplete = null)
    {
        Debug.LogError(string.Format("PlayReverse not implemented at {0} ({1})", GetType(), this.name));
        yield return null;
    }
}

public class BaseGameObjectFX : AbstractReversibleMotionFX<GameObject> {}
public class BaseImageFX : AbstractReversibleMotionFX<Image> {}
public class BaseRectTransformFX : AbstractReversibleMotionFX<RectTransform> {}
public class BaseTextMeshFX : AbstractReversibleMotionFX<TextMeshProUGUI> {}
public class BaseTransformFX : AbstractReversibleMotionFX<Transform> {}



#region Rect Transforms
[CreateAssetMenu(fileName = "CanvasTransRotScaleRectFX", menuName = "Motion FX/CanvasTransRotScaleRectFX", order = 0)]
public class CanvasTransRotScaleRectFX : BaseRectTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;
    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;
    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;
    [SerializeField, Tooltip("Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header("Positions")]
    [SerializeField, Tooltip("Target anchoredPosition at start.")]
    public Vector2 PositionStart = Vector2.zero;
    [SerializeField, Tooltip("Target anchoredPosition at end.")]
    public Vector2 PositionEnd = Vector2.zero;

    [Header("Rotations")]
    [SerializeField, Tooltip("Target rotation at start.")]
    public Quaternion RotationStart = Quaternion.identity;
    [SerializeField, Tooltip("Target rotation at start.")]
    public Quaternion RotationEnd = Quaternion.identity;

    /// <summary>
    /// With the defaults, Play resets to scale zero and grows to one over one second.
    /// </summary>
    [Header("Scales")]
    [SerializeField, Tooltip("Target scale at start.")]
    public Vector3 ScaleStart = Vector3.zero;
    [SerializeField, Tooltip("Target scale at start.")]
    public Vector3 ScaleEnd = Vector3.one;

    /// <summary>
    /// Snaps to the start state only when resetTween is set, then tweens to the end state; the
    /// coroutine ends after one frame while the tweens keep running.
    /// </summary>
    public override IEnumerator Play(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionStart, RotationStart, ScaleStart);

        Tween(rectTransform, OnComplete, PositionEnd, RotationEnd, ScaleEnd, EasingForward);

        yield return null;
    }

    /// <summary>
    /// Mirror of Play: goes from the end state back to the start, using the reverse easing.
    /// </summary>
    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        TryReset(rectTransform, PositionEnd, RotationEnd, ScaleEnd);

        Tween(rectTransform, OnComplete, PositionStart, RotationStart, ScaleStart, EasingReverse);

        yield return null;
    }

    private void Tween(RectTransform rectTransform, UnityEvent OnComplete, Vector2 position, Quaternion rotation, Vector3 scale, Ease easing)
    {
        // The three independent tweens share Duration, so they finish together, and only the scale
        // tween carries OnComplete.
        DOTween.To(() => rectTransform.anchoredPosition, pos => rectTransform.anchoredPosition = pos, position, Duration)
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing));

        // DOTween's quaternion overload takes the end value as Euler angles; this drives world
        // rotation, not localRotation.
        DOTween.To(() => rectTransform.rotation, rot => rectTransform.rotation = rot, rotation.eulerAngles, Duration)
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing));

        DOTween.To(() => rectTransform.localScale, s => rectTransform.localScale = s, scale, Duration)
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => OnComplete?.Invoke());
    }

    /// <summary>
    /// With resetTween off, the tweens start from whatever values the target has, so an interrupted
    /// motion continues from midway.
    /// </summary>
    private void TryReset(RectTransform rectTransform, Vector2 position, Quaternion rotation, Vector3 scale)
    {
        if (resetTween)
        {
            rectTransform.anchoredPosition = position;
            rectTransform.rotation = rotation;
            rectTransform.localScale = scale;
        }
    }
}
#endregion // Rect Transforms

#region Rect Transforms
[CreateAssetMenu(fileName = "CanvasRectTranslateRectFX", menuName = "Motion FX/CanvasRectTranslateRectFX", order = 0)]
public class CanvasRectTranslateRectFX : BaseRectTransformFX
{
    [Header("Tweening")]
    [SerializeField, Tooltip("How long is this motion (in seconds)?")]
    public float Duration = 1f;

    [SerializeField, Tooltip("Animation easing (forward).")]
    public Ease EasingForward = Ease.OutQuad;

    [SerializeField, Tooltip("Animation easing (reverse).")]
    public Ease EasingReverse = Ease.OutQuad;

    [SerializeField, Tooltip("Resets value to start before transition (instead of tweening midway).")]
    public bool resetTween = true;

    [Header("Positions")]
    [SerializeField, Tooltip("Target anchoredPosition at start.")]
    public Vector2 PositionStart = Vector2.zero;
    [SerializeField, Tooltip("Target anchoredPosition at end.")]
    public Vector2 PositionEnd = Vector2.zero;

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
    /// Position arrives as a Vector3 and is cast back to Vector2, dropping z.
    /// </summary>
    private void Tween(RectTransform rectTransform, UnityEvent OnComplete, Vector3 position, Ease easing)
    {
        // This is the only tween here, so its completion fires OnComplete.
        DOTween.To(() => rectTransform.anchoredPosition, pos => rectTransform.anchoredPosition = pos, (Vector2)position, Duration)
            .SetAs(new TweenParams().SetLoops(1).SetEase(easing))
            .OnComplete(() => OnComplete?.Invoke());
    }

    private void TryReset(RectTransform rectTransform, Vector3 position)
    {
        if (resetTween)
        {
            rectTransform.anchoredPosition = position;
        }
    }
}
#endregion // Rect Transforms

#region Rect Transforms
[CreateAssetMenu(fileName = "CanvasSetPositionAsPolygonVertexFX", menuName = "Motion FX/CanvasSetPositionAsPolygonVertexFX", order = 0)]
public class CanvasSetPositionAsPolygonVertexFX : BaseRectTransformFX
{
    [SerializeField, Tooltip("Circle radius")]
    public float Radius = 1f;

    [SerializeField, Tooltip("How many edges does this polygon have?")]
    [MinValue(3)]
    public int vertexCount = 6;
    /// <summary>
    /// Index of the next vertex; it isn't serialized, and every target played through this asset
    /// shares it.
    /// </summary>
    int i = 0;

    public override IEnumerator Play(RectTransform rectTransform, UnityEvent OnComplete)
    {
        // Guards the division below and rejects polygons with fewer than three vertices, since
        // MinValue only limits the inspector.
        if (vertexCount >= 3)
        {
            // The vertex angle is 2πi/n, then i advances. With 6 vertices, i=0 places the target
            // at (0, Radius) and i=1 at angle π/3, giving (0.866, 0.5)·Radius, so vertices run
            // clockwise from the top.
            float angle = 2 * i++ * Mathf.PI / vertexCount;
            SetFromAngle(rectTransform, angle);

            // Wraps i back to 0 after the last vertex.
            i %= vertexCount;

            // Placement is instant, so OnComplete fires before the first yield.
            OnComplete?.Invoke();
        }
        yield return null;
    }

    public override IEnumerator PlayReverse(RectTransform rectTransform, UnityEvent OnComplete)
    {
        if (vertexCount >= 3)
        {
            // Uses the current i, then steps back. Right after Play placed vertex 0, i is 1, so
            // PlayReverse places vertex 1 and sets i back to 0.
            float angle = 2 * i * Mathf.PI / vertexCount;
            SetFromAngle(rectTransform, angle);

            // Adding vertexCount keeps the result non-negative, so 0 steps back to vertexCount -
            // 1.
            i = (i - 1 + vertexCount) % vertexCount;

            OnComplete?.Invoke();

        }
        yield return null;
    }

    private void SetFromAngle(RectTransform rectTransform, float angle)
    {
        // Sin for x and cos for y measure the angle clockwise from straight up.
        rectTransform.anchoredPosition = Radius * new Vector2(Mathf.Sin(angle),Mathf.Cos(angle));
        // The z rotation is minus the angle in degrees, so the rect turns clockwise as it moves
        // clockwise around the centre.
        rectTransform.rotation = Quaternion.Euler(0, 0, -Mathf.Rad2Deg * angle);
    }

}
#endregion // Rect Transforms
