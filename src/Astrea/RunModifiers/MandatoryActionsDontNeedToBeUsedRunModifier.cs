using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Mandatory actions dont need to be used run modifier.
    /// </summary>
    [CreateAssetMenu(fileName = "MandatoryActionsDontNeedToBeUsedRunModifier", menuName = "Data/RunModifiers/MandatoryActionsDontNeedToBeUsedRunModifier", order = 0)]
    public class MandatoryActionsDontNeedToBeUsedRunModifier : RunModifier
    {
        public override void Initialize()
        {
            // Sets a flag; the turn logic checks it to decide whether mandatory actions must be
            // used.
            ReferenceSingleton<RunModifiersManager>.Instance.MandatoryActionsDontNeedToBeUsedRunModifierActive = true;
        }
    }
}
