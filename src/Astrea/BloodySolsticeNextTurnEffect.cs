/*
 * Turns a pending Bloody Solstice into its active form: the owner loses this effect at once and
 * gains the active effect with the same amount 0.4 seconds later.
 */
using DG.Tweening;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BloodySolsticeNextTurnEffect", menuName = "Data/Battle/Effects/Sothis/BloodySolsticeNextTurn Effect")]
    public class BloodySolsticeNextTurnEffect : Effect
    {
        [SerializeField] private PlayerEffectsList playerEffectsList;
        
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            var unitEffects = effectOwner.GetComponent<UnitEffects>();
            unitEffects.IsEffectActiveRemoveEffect(this, false);
            // The delayed add is scheduled through the CoroutineHandler instance and reuses the
            // amount this effect held, so a stack of 3 here becomes an active stack of 3.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.4f, () =>
            {
                unitEffects.AddEffect(playerEffectsList.BloodySolsticeActiveEffect, amount, true, true);
            });
            return 0;
        }
    }
}
