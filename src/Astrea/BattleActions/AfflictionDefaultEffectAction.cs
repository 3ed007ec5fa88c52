/*
 * Applies a configured effect like its base class, and fires player omen hooks around each
 * application. The base calls DefaultCast once per target for both single and area casts. This
 * override fires per-application omens before the effect is added. The single and area overrides
 * then fire the single-time omen once per cast after the base finishes. An area cast on five
 * targets runs the per-target hooks five times but the single-time hook once. The no-feedback
 * casts reach DefaultCast but not the single-time hook.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AfflictionDefaultEffectAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/AfflictionDefaultEffect Action")]
    public class AfflictionDefaultEffectAction : DefaultEffectAction
    {
        [Header("Soul Heat")]
        [SerializeField] private SothisOmensHandler sothisOmensHandler;
        [SerializeField] private MiscOmensHandler miscOmensHandler;

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            base.AreaCastTargetAmount(targets, amount, source);

            ActivateOnCorruptAfflictionSingleTimeOmens(null, amount, source);
        }
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            base.CastTargetAmount(target, amount, source);

            ActivateOnCorruptAfflictionSingleTimeOmens(target, amount, source);
        }
        private void ActivateOnCorruptAfflictionSingleTimeOmens(GameObject target, int amount, GameObject source)
        {
            if (BattleHandler.Instance.IsSourcePlayer(source))
                sothisOmensHandler.ActivateOnCorruptAfflictionSingleTimeOmens(amount);
        }

        public override void DefaultCast(GameObject target, int amount, GameObject source, bool effectFeedback, bool gainingEffectVFXAndSFX)
        {
            BattleHandler battleHandler = BattleHandler.Instance;
            if (battleHandler.IsSourcePlayer(source))
            {
                sothisOmensHandler.ActivateOnCorruptAfflictionMultipleTimesOmens(target, amount);
            }
            // A player source hitting an enemy passes both checks, so both omen groups fire. Both
            // run before the base's zero-amount return, so they fire even when amount is 0.
            if (!battleHandler.IsSourceEnemy(source) && source != null && battleHandler.IsTargetEnemy(target))
            {
                if (sothisOmensHandler.IsBehenianChakramActive())
                    miscOmensHandler.ActivateOnCorruptEnemyOmens(target, amount);

                sothisOmensHandler.ActivateOnCorruptAfflictionEnemyMultipleTimesOmens(amount);
            }

            base.DefaultCast(target, amount, source, effectFeedback, gainingEffectVFXAndSFX);
        }
    }
}
