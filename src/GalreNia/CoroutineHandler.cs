/*
 * Starts the given enumerator as a Unity coroutine on the shared singleton instance and returns
 * the coroutine handle.
 */
using System.Collections;
using Astrea;
using UnityEngine;

namespace GalreNia
{
    public class CoroutineHandler : ReferenceSingleton<CoroutineHandler>
    {
        public Coroutine Run(IEnumerator enumerator)
        {
            return StartCoroutine(enumerator);
        }
    }
}
