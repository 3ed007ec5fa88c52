/*
 * Defines an asset event carrying a ZoomableInstance, a listener class tied to it, and a concrete
 * serializable UnityEvent<ZoomableInstance> so responses can be configured in the inspector.
 */
using System;
using Astrea;
using UnityEngine;

namespace GalreNia.Events{
    [CreateAssetMenu(fileName="New ZoomableInstance Event", menuName="Game Events/ZoomableInstance Event")]
    public class ZoomableInstanceEvent : GameEvent<ZoomableInstance>
    {
    }
    
    public class ZoomableInstanceListener : GameEventListener<ZoomableInstance, ZoomableInstanceEvent, UnityZoomableInstanceEvent>
    {
    }

    [Serializable]
    public class UnityZoomableInstanceEvent : UnityEngine.Events.UnityEvent<ZoomableInstance>
    {
    }
}
