/*
 * A battle effect asset that, on each activation, spawns VFX at the owner and plays its SFX only
 * when VFX are enabled. It then casts doomAmount of the doom action on one randomly picked unit
 * from the current active units. The description frames this as happening whenever a virtue is
 * played, and the incoming amount is returned unchanged.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EldritchInfluenceEffect", menuName = "Data/Battle/Effects/Enemy/EldritchInfluence Effect")]
    public class EldritchInfluenceEffect : Effect
    {
        [Header("Eldritch Influence")]
        [SerializeField] private BattleActions.DefaultEffectAction doomAction;
        [SerializeField] private int doomAmount;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(), doomAction.GetActionDescription(doomAmount).LowercaseFirst());
        }
        
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            SpawnVFX(effectOwner.transform.position, 2);

            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }
            
            doomAction.CastTargetAmount(currentActiveUnits.GetCurrentActiveUnits().PickRandom(), doomAmount);
            return amount;
        }
    }
}
