/*
 * Defines a Color event asset, a listener type bound to it, and a serializable UnityEvent<Color>
 * through which listeners respond.
 */
using System;
using UnityEngine;

namespace GalreNia.Events
{
    [CreateAssetMenu(fileName="New Color Event", menuName="Game Events/Color Event")]
    public class ColorEvent : GameEvent<Color>
    {
    }

    public class ColorListener : GameEventListener<Color, ColorEvent, UnityColorEvent>
    {
    }

    [Serializable]
    public class UnityColorEvent : UnityEngine.Events.UnityEvent<Color>
    {
    }
}
