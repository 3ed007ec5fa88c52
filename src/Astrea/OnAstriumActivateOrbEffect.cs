/*
 * When Astrium triggers, this effect casts a chosen star ability's orb as many times as its
 * amount. Activation queues a coroutine on the actions queue state and switches the game into that
 * state so the queue runs it. The description names the orb with its sprite and uses the Astrium
 * effect's name.
 */
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenuAttribute(fileName = "OnAstriumActivateOrbEffect", menuName = "Data/Battle/Effects/Orion/OnAstriumActivateOrb Effect")]
    public class OnAstriumActivateOrbEffect : Effect
    {
        [Header("Astrium Activate")]
        [SerializeField] private StarAbility starAbility;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private AstriumEffect astriumEffect;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string localizedRunicFrenzyDescription = "";

            localizedRunicFrenzyDescription = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(),StringExtensions.GetSpriteText(starAbility.StarAbilityID)+starAbility.GetLocalizedNameWithoutModifiers());

            return Smart.Format(localizationManager.GetLocalizedWhenTriggered(), astriumEffect.GetEffectName(), localizationManager.GetLocalizedXTimesFormatted(localizedRunicFrenzyDescription, amount)) + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateStarAbility(effectAmount));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        private IEnumerator ActivateStarAbility(int activationAmount)
        {
            // An amount of 0 or less casts nothing. Otherwise the orb fires, waits 0.4 seconds,
            // and stops early once no enemy is active, so with an amount of 3 and every enemy gone
            // after the first cast, only one cast happens.
            for (int i = 0; i < activationAmount; i++)
            {
                starAbility.OnActivateStarAbility();
                yield return new WaitForSeconds(0.4f);
                if (!currentCorruptedAnimals.IsAnyEnemyActive())
                {
                    break;
                }
            }
        }
    }
}
