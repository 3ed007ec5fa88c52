/*
 * When this effect is removed from a unit, the configured effect on that same unit is decreased by
 * the amount this effect held, so both drop together.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DecreaseEmpowerEffect", menuName = "Data/Battle/Effects/Cellarius/DecreaseEmpower Effect")]
    public class DecreaseEmpowerEffect : LoseEffectEndOfTurnEffect
    {
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            Debug.Log("=====REMOVING APEX INSTINCT====");
            effectOwner.GetComponent<UnitEffects>().DecreaseEffect(effect, effectAmount);
        }
    }
}
