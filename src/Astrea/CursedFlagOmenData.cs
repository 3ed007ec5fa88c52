/*
 * A start-of-turn omen whose activation value comes from a per-chapter table indexed by the
 * current map area.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CursedFlagOmenData", menuName = "Data/Battle/Omens System/Omen Data/Anomaly/CursedFlagOmenData")]
    public class CursedFlagOmenData : OnStartOfTurnOmenData
    {
        [Header("Cursed Flag")]
        [SerializeField]
        private int[] valuesBasedOnChapter;
        [SerializeField]
        private MapHandler mapHandler;

        public override void ActivateOmen(GameObject target = null)
        {
            // CurrentAreaIndex indexes the array directly, so it needs an entry for every
            // reachable area. For example, index 1 uses the second value.
            ActivateOmen(valuesBasedOnChapter[mapHandler.CurrentAreaIndex], target);
        }
    }
}
