/*
 * Purifies, then three frames later lets an omen logic apply a configured effect. The
 * isAmountPurify flag decides what the incoming amount feeds. When set, the amount is the purify
 * amount and effectAmount is the fixed effect amount. When clear, purifyAmount is fixed and the
 * incoming amount becomes the effect amount. Only the single-target path spawns VFX on the player
 * and plays SFX.
 */
using System.Collections.Generic;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurifyWithBadEffectAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyWithBadEffect Action")]
    public class PurifyWithBadEffectAction : BattleAction
    {
        [Header("Purify With Bad Effect Action")]
        [SerializeField]
        private BattleAction purifyAction;
        [SerializeField]
        private OmenLogic targetToApplyDebuffLogic;
        [SerializeField]
        private DefaultEffectAction defaultEffectAction;
        /// <summary>
        /// The inspector shows effectAmount only when the amount goes to the purify, and
        /// purifyAmount only when it goes to the effect.
        /// </summary>
        [SerializeField, ShowIf("isAmountPurify")]
        private int effectAmount;
        [SerializeField]
        private bool isAmountPurify;
        [SerializeField, HideIf("isAmountPurify")]
        private int purifyAmount;

        public BattleAction PurifyAction
        {
            get => purifyAction;
        }

        public DefaultEffectAction DefaultEffectAction
        {
            get => defaultEffectAction;
        }

        public int EffectAmount
        {
            get => effectAmount;
        }

        public bool IsAmountPurify
        {
            get => isAmountPurify;
        }

        public int PurifyAmount
        {
            get => purifyAmount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // For example, with isAmountPurify off, purifyAmount 2 and amount 3, the target is
            // purified for 2 and the effect is applied with 3.
            purifyAction.CastTargetAmount(target, isAmountPurify ? amount : purifyAmount, source);
            SpawnVFXOnPlayerPosition(4f);
            PlaySFX();
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, delegate
            {
                targetToApplyDebuffLogic.ActivateOmen(defaultEffectAction, isAmountPurify ? effectAmount : amount, target, source);
            });
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            purifyAction.AreaCastTargetAmount(targets, isAmountPurify ? amount : purifyAmount, source);
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, delegate
            {
                // The area path passes null as the target rather than any of the purified targets.
                targetToApplyDebuffLogic.ActivateOmen(defaultEffectAction, isAmountPurify ? effectAmount : amount, null, source);
            });
        }
    }
}
