/*
 * An effect asset type that adds no behaviour to Effect.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShadowMantleEffect", menuName = "Data/Battle/Effects/ShadowMantle Effect")]
    public class ShadowMantleEffect : Effect { }
}
