/*
 * Over-corrupted omen that casts the purified lightning action on the over-corrupted enemy while
 * the Soul Heat counter is above zero, passing the counter to the cast. It replaces the base
 * callback with its own before registering it through the inherited helper, and keeps the base
 * OmenRemoved for removal.
 */
using GalreNia.Variables;
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PyramidalAnomalyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/PyramidalAnomaly Omen Data")]
    public class PyramidalAnomalyOmenData : OnEnemyOverCorruptedOmenData
    {

        [Header("PyramidalAnomalyOmenData")][SerializeField] private SoulHeat soulHeat;
        [SerializeField]private Astrea.BattleActions.PurifiedLightningAction purifiedLightningAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Assigns omenAction without calling base.Initialize, so the base
            // feedback-and-ActivateOmen callback is never built or registered for this omen.
            omenAction = (overCorruptedEnemy) =>
            {
                int soulHeatCounter = soulHeat.SoulHeatCounter;
                // With zero Soul Heat nothing happens, not even feedback.
                if (soulHeatCounter > 0)
                {
                    Action flammableChakramEffectInBetweenAction = null;

                    PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                    // If the player's Flammable Chakram effect is active, a relief call for this
                    // enemy is passed to the cast as its in-between action; otherwise null is
                    // passed.
                    if (playerEffects.IsFlammableChakramActive())
                    {
                        flammableChakramEffectInBetweenAction =
                            () => playerEffects.IsFlammableChakramActiveApplyRelief(overCorruptedEnemy);
                    }


                    // The counter and ActionValue are both passed to the cast, and feedback is
                    // handed to it as the final callback rather than played here.
                    purifiedLightningAction.SingleTargetCastDefaultBeforeMainActionCoroutine(
                            overCorruptedEnemy, soulHeatCounter, ActionValue,
                            null,
                            flammableChakramEffectInBetweenAction,
                            () => omenInstance.EnqueueOmenFeedbackAndPlay());
                }
            };
            SetMiscOmensHandlerOmenAction();
        }

        public override string OmenConvertedDescription()
        {
            // Puts the logic description, without its last character, into a "where X times"
            // phrase built with the Sandstorm_D string, followed by the raw description on a new
            // line.
            return GetOverCorruptChantDescription() +
                localizationManager.GetLocalizedWhereXTimes(GetLocalizedOmenLogicDescription().RemoveLast(), false,
                localizationManager.GetLocalizedString("Sandstorm_D"), false) +  "\n" + GetOmenRawLocalizedDescription();
        }
    }
}
