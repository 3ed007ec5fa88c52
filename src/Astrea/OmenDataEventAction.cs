using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Base of the event actions tied to one blessing, shown in the button's tooltip.
    /// </summary>
    public abstract class OmenDataEventAction : EventAction
    {
        [Header("Omen Data Event Action")]
        [SerializeField] protected OmenData omenData;
        [SerializeField] protected BoolActionEvent OnFadeEventsPanelWithAction;
    }
}
