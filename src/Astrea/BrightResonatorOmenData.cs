/*
 * Gives the start-of-turn handler one callback that scales this omen's battle action by the
 * player's active light shield amount. The amount is read from the player's UnitEffects each time
 * the callback runs, so it reflects the current stacks. Removal clears the handler slot.
 */
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Localization;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BrightResonatorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/BrightResonator Omen Data")]
    public class BrightResonatorOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField]
        private GameObjectReference playerGameObjectReference;
        [SerializeField]
        private LightShieldEffect lightShieldEffect;

        public override void Initialize(OmenInstance omenInstance)
        {
            // This is an assignment, not an addition: the handler holds a single light-shield
            // action, so a later assignment replaces this one.
            startBattleStartEndTurnOmensHandler.LightShieldBeamOmenAction = () =>
            {
                var lightShieldActiveAmount = playerGameObjectReference.value.GetComponent<UnitEffects>().
                    IsEffectActiveGetAmount(lightShieldEffect, true);
                // Nothing happens when no light shield is active. For example, 3 active and
                // ActionValue 2 activate the battle action with 6, with sound.
                if (lightShieldActiveAmount > 0)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    OmenLogic.ActivateOmen(BattleAction, lightShieldActiveAmount * ActionValue, playSFX: true);
                }
            };
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.LightShieldBeamOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            var startTurnDescription = localizationManager.GetLocalizedAtTheStartOfYourTurn(false);
            var effectDescription = base.OmenConvertedDescription();
            return startTurnDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + effectDescription;
        }
    }
}
