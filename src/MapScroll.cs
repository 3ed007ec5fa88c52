/*
 * Moves the map's scroll content so a target point comes into view, by setting or tweening the
 * content panel's anchoredPosition with DOTween. Every public entry point funnels into the private
 * AnimateScrollToPosition. It turns a world position into a clamped content offset, disables the
 * ScrollRect and shows the input blocker during the move, then restores both and runs the caller's
 * callback. AnimateScrollTopBottom first snaps the content to the bottom limit, then scrolls to
 * just past the top limit, raising the chapter events around the move.
 */
using System;
using Astrea;
using DG.Tweening;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

internal class MapScroll : MonoBehaviour
{
    /// <summary>
    /// Moves shorter than this, in content units, finish at once without animating, unless a
    /// starting position is given.
    /// </summary>
    private const float MINIMUM_DISTANCE = 50;

    [Header("Tweening")]
    [SerializeField]
    private float targetScrollDuration = 1;

    [SerializeField]
    private float targetScrollDelay = 0.5f;

    [SerializeField]
    private float topBottomScrollDuration = 2;
    
    [SerializeField]
    private float topBottomScrollDurationAstreasHeart = 2;

    [SerializeField]
    private float topBottomScrollDelay = 1;

    [SerializeField]
    private Ease ease = Ease.InOutQuad;

    [SerializeField]
    private float joystickTargetScrollDuration = 0.3f; 

    [Header("Components")]
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private RectTransform contentPanel;

    [SerializeField]
    private RectTransform topLimit;

    [SerializeField]
    private RectTransform bottomLimit;

    [SerializeField]
    private GameObject inputBlocker;
    
    [SerializeField]
    private MapHandler mapHandler;

    [Header("Chapter Animation")]
    [SerializeField]
    private VoidEvent OnStartChapterAnimation;

    [SerializeField]
    private VoidEvent OnMapScrollTopBottomAnimationEnded;

    [Header("SFX")]
    [SerializeField]
    private FMODUnity.EventReference mapScrolSFX;

    private Transform scrollTransform;

    private Transform GetScrollTransform()
    {
        if (!scrollTransform)
        {
            scrollTransform = scrollRect.transform;
        }
        return scrollTransform;
    }

    public void AnimateScrollTopBottom(Action onScrollCompleteAction)
    {
        // Forces layout so the limit positions read below are current.
        Canvas.ForceUpdateCanvases();
        OnStartChapterAnimation.Raise();
        inputBlocker.SetActive(true);

        float scrollDuration = topBottomScrollDuration;
        
        // Short maps (under 5 levels) on Astrea's heart use their own duration.
        if (mapHandler.IsOnAstreasHeart && mapHandler.Map.MapLevels.Count < 5)
        {
            scrollDuration = topBottomScrollDurationAstreasHeart;
        }
        
        // Starts at the bottom limit and ends 10 units above the top limit; passing a start
        // position forces the animation even when the distance is small.
        AnimateScrollToPosition(bottomLimit.position, (Vector2)topLimit.position + Vector2.up * 10, scrollDuration, topBottomScrollDelay, () => {
            OnMapScrollTopBottomAnimationEnded.Raise();
            onScrollCompleteAction();
        });
        
        if (!mapHandler.IsOnAstreasHeart)
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(mapScrolSFX);
        }
    }

    public void AnimateScrollToPosition(RectTransform target, Action onScrollCompleteAction)
    {
        if (target)
        {
            AnimateScrollToPosition(target.position, null, targetScrollDuration, targetScrollDelay, onScrollCompleteAction);
        }
    }

    public void MoveToPosition(RectTransform target, Action onScrollCompleteAction)
    {
        if (target)
        {
            // Zero duration and delay take the immediate branch of the private overload.
            AnimateScrollToPosition(target.position, null, 0, 0, onScrollCompleteAction);
        }
    }

    public void AnimateScrollToPositionJoystick(RectTransform target, Action onScrollCompleteAction)
    {
        if (target)
        {
            AnimateScrollToPosition(target.position, null, joystickTargetScrollDuration, 0, onScrollCompleteAction);
        }
    }

    private Vector2 CalcTargetFromYPos(float y) => new Vector2(CurrentPosition.x, y);

    private Vector2 CurrentPosition => contentPanel.anchoredPosition;

    private Vector2 TargetPosition(Vector2 target) => GetScrollTransform().InverseTransformPoint(target);

    /// <summary>
    /// Largest allowed offset: the gap from the content pivot to the bottom limit in scroll-local
    /// space, less a 10-unit margin. MinimumY does the same for the top limit with the margin
    /// added.
    /// </summary>
    private float MaximumY => TargetPosition(contentPanel.position).y - TargetPosition(bottomLimit.position).y - 10;

    private float MinimumY => TargetPosition(contentPanel.position).y - TargetPosition(topLimit.position).y + 10;

    private Vector2 GetScrollPosition(Vector2 target)
    {
        // The new offset is the content pivot's local y minus the target's local y, with x
        // unchanged. E.g. content at 300 and target at -200 give 500, which is then clamped
        // between MinimumY and MaximumY.
        var finalTarget = new Vector2(CurrentPosition.x, TargetPosition(contentPanel.position).y - TargetPosition(target).y);
        finalTarget.y = Mathf.Clamp(finalTarget.y, MinimumY, MaximumY);
        return finalTarget;
    }

    private void AnimateScrollToPosition(Vector2 target, Vector2? startingPosition, float duration, float delay, Action onScrollCompleteAction)
    {
        Canvas.ForceUpdateCanvases();
        var finalTarget = GetScrollPosition(target);
        if (startingPosition.HasValue)
        {
            // Jumps to the starting point first so the tween runs from there.
            contentPanel.anchoredPosition = GetScrollPosition(startingPosition.Value);
        }
        else if (Mathf.Abs(finalTarget.y - CurrentPosition.y) < MINIMUM_DISTANCE)
        {
            onScrollCompleteAction?.Invoke();
            return;
        }
        scrollRect.enabled = false;
        // Kills any earlier scroll tween targeted at this component; DOTween doesn't run a killed
        // tween's OnComplete, so that earlier move's callback never fires.
        this.DOKill();
        inputBlocker.SetActive(true);

        // Zero duration: places the content at once and restores scrolling and input in the same
        // call.
        if (duration == 0)
        {
            contentPanel.anchoredPosition = finalTarget;
            Canvas.ForceUpdateCanvases();
            scrollRect.enabled = true;
            inputBlocker.SetActive(false);
            onScrollCompleteAction?.Invoke();
        }
        else
        {
            // The tween targets this component so that DOKill above can find it; scrolling and
            // input come back only in OnComplete.
            DOTween.To(() => contentPanel.anchoredPosition, v => { contentPanel.anchoredPosition = v; }, finalTarget, duration)
                .SetAs(new TweenParams().SetLoops(1).SetEase(ease).SetDelay(delay))
                .SetTarget(this)
                .OnComplete(() => {
                    Canvas.ForceUpdateCanvases();
                    scrollRect.enabled = true;
                    inputBlocker.SetActive(false);
                    onScrollCompleteAction?.Invoke();
                });
        }
    }

}
