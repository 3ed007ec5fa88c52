/*
 * Switches groups of GameObjects and nested batches in a single call, firing a UnityEvent after
 * each half. Play(true) deactivates the disable list, plays its batches backwards and invokes the
 * disable event. It then activates the enable list, plays its batches forwards and invokes the
 * enable event. Play(false) flips every active state and direction but still invokes both events,
 * in the same order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using NaughtyAttributes;

public class BatchToggleActive : MonoBehaviour
{
    [HorizontalLine(2, EColor.Black)]
    [Header("Enable")]
    public List<GameObject> ObjectsToEnable = new List<GameObject>();
    public List<BatchToggleActive> BatchesToPlay = new List<BatchToggleActive>();

    [SerializeField] UnityEvent unityEventsEnable;




    [HorizontalLine(2, EColor.Black)]
    [Header("Disable")]
    public List<GameObject> ObjectsToDisable = new List<GameObject>();
    public List<BatchToggleActive> BatchesToPlayReverse = new List<BatchToggleActive>();

    [SerializeField] UnityEvent unityEventsDisable;








    /// <summary>
    /// The disable half runs first, so an object that appears in both lists ends in the state the
    /// enable list gives it.
    /// </summary>
    public void Play(bool playForward)
    {
        foreach (var item in ObjectsToDisable)
        {
            item.SetActive(!playForward);
        }

        foreach (var item in BatchesToPlayReverse)
        {
            item.Play(!playForward);
        }

        unityEventsDisable.Invoke();





        foreach (var item in ObjectsToEnable)
        {
            item.SetActive(playForward);
        }

        foreach (var item in BatchesToPlay)
        {
            item.Play(playForward);
        }

        unityEventsEnable.Invoke();
    }

    [Button("Play")]
    public void Play()
    {
        Play(true);
    }

    [Button("Play Reverse")]
    public void PlayReverse()
    {
        Play(false);
    }
}
