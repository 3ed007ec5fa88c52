/*
 * Plays one shared motion effect across a list of targets, starting each one a little after the
 * last. Play and PlayReverse first check IsReady, then fire the matching Before callback. They
 * then start a coroutine on this component that waits the lead delay and starts the effect's own
 * coroutine for each target in list order, waiting the between-target delay after each. Only the
 * last target's effect receives the After callback, so it is raised once per run, when that effect
 * reports completion. AddTarget, ClearTargets and the inspector buttons edit the list, and
 * OnValidate keeps it non-null and logs readiness warnings.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

public class BaseFXPlayer<T, TVFX> : MonoBehaviour, IPlayableComponent where TVFX : AbstractReversibleMotionFX<T>
{
    /// <summary>
    /// When false, IsReady still fails on a missing effect or an empty list but logs nothing.
    /// </summary>
    [SerializeField] private bool showWarnings = true;

    [HorizontalLine(thickness: 2, color: EColor.Black)]
    [SerializeField] [Header(header: "Target List")]
    [Tooltip(tooltip: "Components to apply effect.")]
    protected List<T> targets = new List<T>();

    [HorizontalLine(thickness: 2, color: EColor.Black)]
    [Header(header: "FX Details")]
    [Tooltip(tooltip: "The effect to play (applies to self AND all children).")]
    [Expandable]
    public TVFX motionEffect;

    [Tooltip(tooltip: "Delay between playing effect for each target - Play Forward.")] [MinValue(0)]
    public float DelayBeforePlayingForward;

    [Tooltip(tooltip: "Delay between playing effect for each target - Play Forward.")] [MinValue(0)]
    public float DelayBetweenTargetsForward;

    [Tooltip(tooltip: "Delay between playing effect for each target - Play Forward.")] [MinValue(0)]
    public float DelayBeforePlayingReverse;

    [Tooltip(tooltip: "Delay between playing effect for each target - Play Reverse.")] [MinValue(0)]
    public float DelayBetweenTargetsReverse;

    [HorizontalLine(thickness: 2, color: EColor.Black)]
    [Header(header: "Callbacks")]
    [Tooltip(tooltip: "Callback to invoke before playing in forward direction.")]
    public UnityEvent BeforePlayCallback;

    [Tooltip(tooltip: "Callback to invoke after playing in forward direction.")]
    public UnityEvent AfterPlayCallback;

    [Tooltip(tooltip: "Callback to invoke before playing in reverse direction.")]
    public UnityEvent BeforePlayReverseCallback;

    [Tooltip(tooltip: "Callback to invoke after playing in reverse direction.")]
    public UnityEvent AfterPlayReverseCallback;

    [Button(text: "Play FX - (play mode only)")]
    public virtual void Play()
    {
        if (IsReady())
        {
            BeforePlayCallback?.Invoke();
            // The sequence runs as a coroutine on this component, so it stops if this behaviour's
            // game object is deactivated or destroyed.
            StartCoroutine(PlayCoroutine());
        }
    }

    [Button(text: "Play Reverse FX - (play mode only)")]
    public virtual void PlayReverse()
    {
        if (IsReady())
        {
            BeforePlayReverseCallback?.Invoke();
            StartCoroutine(PlayReverseCoroutine());
        }
    }

    private IEnumerator PlayCoroutine()
    {
        if (DelayBeforePlayingForward > 0) yield return new WaitForSeconds(DelayBeforePlayingForward);

        // Example: three targets, DelayBetweenTargetsForward 0.2 and no lead delay start at 0, 0.2
        // and 0.4 seconds. The wait also follows the last target, which only lengthens this
        // coroutine.
        for (var i = 0; i < targets.Count; i++)
        {
            // The After callback goes only to the last target, so it fires once per run rather
            // than once per target.
            if (i == targets.Count - 1)
                StartCoroutine(motionEffect.Play(targets[i], AfterPlayCallback));
            else
                StartCoroutine(motionEffect.Play(targets[i]));

            if (DelayBetweenTargetsForward > 0) yield return new WaitForSeconds(DelayBetweenTargetsForward);
        }
    }

    private IEnumerator PlayReverseCoroutine()
    {
        if (DelayBeforePlayingReverse > 0) yield return new WaitForSeconds(DelayBeforePlayingReverse);

        // Readiness is checked again after the lead delay, so targets cleared or an effect removed
        // during the wait stop the run here.
        if (IsReady())
        {
            for (var i = 0; i < targets.Count; i++)
            {
                if (i == targets.Count - 1)
                    StartCoroutine(motionEffect.PlayReverse(targets[i], AfterPlayReverseCallback));
                else
                    StartCoroutine(motionEffect.PlayReverse(targets[i]));

                if (DelayBetweenTargetsReverse > 0) yield return new WaitForSeconds(DelayBetweenTargetsReverse);
            }
        }
    }

    public void AddTarget(T target)
    {
        targets.Add(target);
    }

    public void ClearTargets()
    {
        targets.Clear();
    }

    public virtual bool IsReady()
    {
        var status = true;

        // This uses Unity's object test, so a destroyed effect asset also counts as missing.
        if (!motionEffect)
        {
            if (showWarnings)
                Debug.LogWarning(message: $"Motion Effect is null at {gameObject.name} - ({GetType()})");
            status = false;
        }

        // Both checks run even after the first one fails, so every problem is logged in one call.
        if (targets == null || targets.Count <= 0)
        {
            if (showWarnings)
                Debug.LogWarning(message: $"Targets list is empty at {gameObject.name} - ({GetType()})");
            status = false;
        }

        return status;
    }

    /// <summary>
    /// The editor calls this when inspector values change, so warnings appear while setting up and
    /// not only in play mode.
    /// </summary>
    protected void OnValidate()
    {
        NullCheckTargets();
        IsReady();
    }

    protected void NullCheckTargets()
    {
        if (targets == null) targets = new List<T>();
    }

    [Button(text: "Remove duplicate targets")]
    protected virtual void RemoveDuplicateTargets()
    {
        NullCheckTargets();

        // The method works on a copy and assigns it back, so targets ends up as a new list.
        var temp = new List<T>(targets);

        // Keeps the first of each group of equal entries, in order. After RemoveAt, j-- rechecks
        // the entry that slid into slot j. Example: [A, B, A, A] becomes [A, B].
        for (var i = 0; i < temp.Count - 1; i++)
        for (var j = i + 1; j < temp.Count; j++)
            if (temp[i].Equals(temp[j]))
            {
                temp.RemoveAt(j);
                j--;
            }

        targets = temp;
    }
}
