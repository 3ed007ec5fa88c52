/*
 * An effect asset with no behaviour of its own; SandsOfTimeEffect checks for it and spends it.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HourglassMasteryEffect", menuName = "Data/Battle/Effects/Sothis/HourglassMastery Effect")]
    public class HourglassMasteryEffect : Effect { }
}
