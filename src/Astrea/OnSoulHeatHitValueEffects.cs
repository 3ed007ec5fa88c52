/*
 * Base for effects that fire once the shared soul heat counter reaches soulHeatToTrigger. When
 * that happens, the effect is marked active on the player and the overridable ActivateEffect is
 * called; that method is empty here.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnSoulHeatHitValueEffects", menuName = "Data/Battle/Effects/Sothis/OnSoulHeatHitValue Effect")]
    public class OnSoulHeatHitValueEffects : Effect
    {
        [Header("Soul Heat")]
        [SerializeField] protected SoulHeat soulHeat;
        [SerializeField] protected int soulHeatToTrigger;
        
        public virtual void OnSoulHeatHitValue(PlayerEffects playerEffects)
        {
            // The threshold is inclusive: a counter of 5 with a trigger of 5 fires.
            if (soulHeat.SoulHeatCounter >= soulHeatToTrigger)
            {
                playerEffects.IsEffectActive(this, true, true);
                ActivateEffect();
            }
        }
        
        public virtual void ActivateEffect() {}
    }
}
