using System;

namespace GalreNia.Events
{
    /// <summary>
    /// The empty payload of VoidEvent, for events that carry no value.
    /// </summary>
    [Serializable]
    public struct Void
    {
    }
}
