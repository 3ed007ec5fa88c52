using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Announces that the corruption source of a corruption source battle was purged, once the
    /// action queue that purged it has ended. The game states listen to the event and end the turn.
    /// </summary>
    [CreateAssetMenu(fileName = "CorruptionSourcePurgedHandler", menuName = "Data/Battle/Handlers/Corruption Source Purged Handler")]
    public class CorruptionSourcePurgedHandler : ScriptableObject
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnCorruptionSourcePurged;

        [Header("Debug")]
        [SerializeField] private bool verbose;

        public void CorruptionSourcePurged()
        {
            DebugExtensions.DebugLogIfVerbose("CORRUPTION SOURCE PURGED", verbose);
            OnCorruptionSourcePurged.Raise();
        }
    }
}
