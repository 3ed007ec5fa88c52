/*
 * Barrier effect whose setup and later increases run the same check: when the owner is the player
 * or a sentinel, it queries the player's ChargedBodyEffect through the activation call with false
 * and true. Its description ignores the amount and shows a fixed decrease-by-one clause plus the
 * appended text.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "BarrierEffect", menuName = "Data/Battle/Effects/Barrier Effect")]
    public class BarrierEffect : Effect
    {
        [SerializeField]
        private PlayerEffectsList playerEffectsList;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedThenDecreaseEffect(this, 1, false)) + AppendedDescription();
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The first application is handled exactly like a later increase.
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (BattleHandler.Instance.IsTargetPlayer(effectOwner) || BattleHandler.Instance.IsTargetSentinel(effectOwner))
            {
                // The player's UnitEffects is used even when the owner is a sentinel.
                BattleHandler.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActiveWithActivation(playerEffectsList.ChargedBodyEffect, false, true);
            }
        }
    }
}
