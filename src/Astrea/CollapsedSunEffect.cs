/*
 * Effect asset with no behaviour beyond the base Effect.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CollapsedSunEffect", menuName = "Data/Battle/Effects/Enemy/CollapsedSun Effect")]
    public class CollapsedSunEffect : Effect
    {

    }
}
