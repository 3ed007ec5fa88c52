/*
 * A singleton that plays FMOD sound events. One-shots go through PlaySFX, which limits rapid
 * repeats. Longer sounds use EventInstances that callers keep and pass by ref, so they can be
 * looped, restarted, checked and stopped. Awake fetches the SFX bus, which StopAllSFX and
 * SetSFXBusPaused then use. The button-marked debug methods fire a configured event several times
 * to exercise each path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Astrea;
using FMOD.Studio;
using FMODUnity;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Video;
using Bdebug = Astrea.Bdebug;
using Debug = UnityEngine.Debug;
using EventInstance = FMOD.Studio.EventInstance;
using Random = UnityEngine.Random;
using Vector3 = UnityEngine.Vector3;

public class SFXHandler : ReferenceSingleton<SFXHandler>
{
    [SerializeField] private EventReference uiDiceRoll;

    [Header("Debug")]
    [SerializeField] private EventReference debugSFX;
    [SerializeField] private int debugSFXAmount = 1;
    /// <summary>
    /// The same handle is reused by PlayOnInstanceOnlyDebugSFX, so each press restarts the same
    /// sound.
    /// </summary>
    public EventInstance debugEventInstance;
    [SerializeField] private List<EventReference> debugSFXAtTheSameTime;

    /// <summary>
    /// These two lists throttle PlaySFX. An event found in both is skipped, and both lists drop it
    /// 0.005 s after its first play.
    /// </summary>
    private List<EventReference> eventReferencesWaitingForDelay = new List<EventReference>();
    private List<EventReference> eventReferencesWaitingForDelaySecond = new List<EventReference>();

    private FMOD.Studio.Bus sfxBus;

    public EventInstance PlayerReceivingCorruptionEventInstance;

    [Button]
    public void PlayDebugSFX()
    {
        for (int i = 0; i < debugSFXAmount; i++)
        {
            RuntimeManager.PlayOneShot(debugSFX);
        }
    }

    [Button]
    public void PlayDebugSFXEventReferencesWaitingForDelay()
    {
        for (int i = 0; i < debugSFXAmount; i++)
        {
            PlaySFX(debugSFX);
        }
    }

    [Button]
    public void PlayOnInstanceOnlyDebugSFX()
    {
        for (int i = 0; i < debugSFXAmount; i++)
        {
            PlayOneInstanceOnlySFX(ref debugEventInstance, debugSFX);
        }
    }

    [Button]
    public void PlayAllDebugsAtTheSameTimeSFX()
    {
        for (int i = 0; i < debugSFXAtTheSameTime.Count; i++)
        {
            RuntimeManager.PlayOneShot(debugSFXAtTheSameTime[i]);
        }
    }

    protected override void Awake()
    {
        base.Awake();

        // Getting the bus
        sfxBus = RuntimeManager.GetBus("bus:/SFX");
    }

    public void PlaySFX(EventReference eventReference)
    {
        // Tracing one event within a single window: the first call adds it to the first list,
        // starts the timer and plays. The second call adds it to the second list and plays. A
        // third call returns here. So an event plays at most twice per window.
        if (eventReferencesWaitingForDelay.Contains(eventReference) && eventReferencesWaitingForDelaySecond.Contains(eventReference))
        {
            return;
        }

        if (!eventReferencesWaitingForDelay.Contains(eventReference))
        {
            eventReferencesWaitingForDelay.Add(eventReference);
            StartCoroutine(EventReferencesWaitingForDelayCoroutine(eventReference));
        }
        else if (!eventReferencesWaitingForDelaySecond.Contains(eventReference))
        {
            eventReferencesWaitingForDelaySecond.Add(eventReference);
        }

        RuntimeManager.PlayOneShot(eventReference);
    }

    private IEnumerator EventReferencesWaitingForDelayCoroutine(EventReference eventReference)
    {
        // WaitForSeconds uses scaled game time. After it, the event leaves both lists and a new
        // window can begin.
        yield return new WaitForSeconds(0.005f);

        eventReferencesWaitingForDelay.Remove(eventReference);
        eventReferencesWaitingForDelaySecond.Remove(eventReference);
    }

    public void PlaySFXWithEventInstanceReference(ref EventInstance eventInstance, EventReference eventReference)
    {
        // Assigning through ref stores the new instance in the caller's field, so it can be
        // queried or stopped later. Releasing right after start lets FMOD free the instance once
        // it stops.
        eventInstance = RuntimeManager.CreateInstance(eventReference);
        eventInstance.start();
        eventInstance.release();
    }

    public void PlayLoopableSFX(ref EventInstance eventInstance, EventReference eventReference)
    {
        // Does not start a second copy while the caller's instance is still playing.
        if (IsSFXPlaying(ref eventInstance))
        {
            return;
        }

        PlaySFXWithEventInstanceReference(ref eventInstance, eventReference);
    }

    public void PlayOneInstanceOnlySFX(ref EventInstance eventInstance, EventReference eventReference)
    {
        // A sound that is still playing is stopped with a fade-out, and then a new instance
        // replaces it in the caller's handle.
        if (IsSFXPlaying(ref eventInstance))
        {
            StopSFX(ref eventInstance);
        }

        PlaySFXWithEventInstanceReference(ref eventInstance, eventReference);
    }

    public bool IsSFXPlaying(ref EventInstance eventInstance)
    {
        // Only PLAYING counts; STARTING, SUSTAINING and STOPPING all return false.
        eventInstance.getPlaybackState(out var playbackState);
        return playbackState == PLAYBACK_STATE.PLAYING;
    }

    public void StopSFX(ref EventInstance eventInstance)
    {
        eventInstance.stop(STOP_MODE.ALLOWFADEOUT);
    }

    public void StopAllSFX()
    {
        // IMMEDIATE cuts every event on the SFX bus without the fade-out that StopSFX allows.
        sfxBus.stopAllEvents(STOP_MODE.IMMEDIATE);
    }

    public bool IsPlayerReceivingCorruptionSFXPlaying()
    {
        return IsSFXPlaying(ref PlayerReceivingCorruptionEventInstance);
    }
    public void SetSFXBusPaused(bool value)
    {
        sfxBus.setPaused(value);
    }
    
    /// <summary>
    /// The dice-roll UI sound goes through the throttled PlaySFX.
    /// </summary>
    public void OnRollDices()
    {
        PlaySFX(uiDiceRoll);
    }
}
