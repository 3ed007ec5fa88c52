/*
 * Declares a fierce squall effect asset type that adds nothing to the base Effect.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FierceSquallEffect", menuName = "Data/Battle/Effects/Austra/FierceSquall Effect")]
    public class FierceSquallEffect : Effect
    {

    }
}
