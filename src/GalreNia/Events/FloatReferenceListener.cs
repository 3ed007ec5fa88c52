/*
 * Listener whose source is a FloatReference asset, responding through UnityFloatEvent.
 */
using GalreNia.Variables;
using UnityEngine;

namespace GalreNia.Events
{
    public class FloatReferenceListener : GameEventListener<float, FloatReference, UnityFloatEvent>
    {

    }
}
