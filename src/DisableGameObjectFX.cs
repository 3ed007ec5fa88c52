/*
 * Turns the target game object off on Play and back on with PlayReverse, with no tween. OnComplete
 * runs at once, before the coroutine's single one-frame yield.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "DisableGameObjectFX", menuName = "Motion FX/DisableGameObjectFX")]
public class DisableGameObjectFX : BaseGameObjectFX
{
    public override IEnumerator Play(GameObject gameObj, UnityEvent OnComplete)
    {
        gameObj.SetActive(false);
        OnComplete?.Invoke();
        yield return null;
    }

    public override IEnumerator PlayReverse(GameObject gameObj, UnityEvent OnComplete)
    {
        gameObj.SetActive(true);
        OnComplete?.Invoke();
        yield return null;
    }
}
