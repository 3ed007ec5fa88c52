/*
 * Turns the target game object on on Play and off with PlayReverse, instantly. OnComplete runs
 * synchronously, before the coroutine yields its one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "EnableGameObjectFX", menuName = "Motion FX/EnableGameObjectFX")]
public class EnableGameObjectFX : BaseGameObjectFX
{
    public override IEnumerator Play(GameObject gameObj, UnityEvent OnComplete)
    {
        gameObj.SetActive(true);
        OnComplete?.Invoke();
        yield return null;
    }

    public override IEnumerator PlayReverse(GameObject gameObj, UnityEvent OnComplete)
    {
        gameObj.SetActive(false);
        OnComplete?.Invoke();
        yield return null;
    }
}
