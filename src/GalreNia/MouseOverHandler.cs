/*
 * Advances the serialized mouse-over detection once per frame, passing it the time elapsed since
 * the last frame.
 */
using UnityEngine;
using Astrea;
using Astrea.GameStates;

namespace GalreNia
{
    public class MouseOverHandler : MonoBehaviour
    {
        [SerializeField]
        private MouseOverDetection mouseOverDetection;

        void Update()
        {
            mouseOverDetection.Execute(Time.deltaTime);
        }
    }
}
