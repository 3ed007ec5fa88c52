/*
 * An effect asset type that adds no behaviour to Effect.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RockPlateThickSkinEffect", menuName = "Data/Battle/Effects/RockPlateThickSkin Effect")]
    public class RockPlateThickSkinEffect : Effect { }
}
