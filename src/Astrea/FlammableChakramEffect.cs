/*
 * Flammable Chakram describes and applies a relief action: its text embeds the relief description
 * for the amount, and ApplyRelief casts that action on a target.
 */
using Astrea.BattleActions;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "FlammableChakramEffect", menuName = "Data/Battle/Effects/Sothis/FlammableChakram Effect")]
    public class FlammableChakramEffect : Effect
    {
        [Header("Relief")]
        [SerializeField] private ReliefDefaultEffectAction reliefDefaultEffectAction;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string lowerCaseLocalizedDescription = GetLocalizedDescription();
            
            if (amount == EffectsValues.NO_VALUE)
            {
                // NO_VALUE is turned into -1 before it reaches the relief action's description.
                amount = -1;
            }
            
            return Smart.Format(lowerCaseLocalizedDescription, reliefDefaultEffectAction.GetActionDescription(amount).LowercaseFirst()) + AppendedDescription();
        }

        public void ApplyRelief(GameObject target, int effectAmount)
        {
            // Cast with no source object.
            reliefDefaultEffectAction.CastTargetAmount(target, effectAmount, null);
        }
    }
}
