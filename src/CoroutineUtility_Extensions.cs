/*
 * Lets any MonoBehaviour start CoroutineUtility.WaitUntil as an extension call, passing on its
 * condition, delay and action; the overload without a delay passes zero.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public static class CoroutineUtility_Extensions
{
   public static Coroutine WaitUntil(this MonoBehaviour mono, Func<bool> func, float delay, UnityAction action)
   {
      return CoroutineUtility.WaitUntil(mono, func, delay, action);
   }

   public static Coroutine WaitUntil(this MonoBehaviour mono, Func<bool> func, UnityAction action)
   {
      return CoroutineUtility.WaitUntil(mono, func, 0, action);
   }
}
