/*
 * Lets the Austra handler scale the player's critical by how many safe-style traits the current
 * die has. The activate delegate resets and recounts amountOfCriteriaMatch from the current
 * DiceInstance and may mark the player's critical effect as a safe die. The deactivate delegate
 * zeroes the count and clears the flag on the serialized criticalEffect. MultiplierIncreaseAmount
 * is only nonzero between those two calls, so it must be read after activation. Both handler
 * members are single delegate slots, so installing this omen replaces whatever they held.
 */
using System;
using UnityEngine;
using Localization = UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CelestialDewOmenData",
    menuName = "Data/Battle/Omens System/Omen Data/Austra/CelestialDewOmenData")]
    public class CelestialDewOmenData : OmenData
    {
        [Header("SafeCrit Omen")]
        [SerializeField]
        protected AustraOmensHandler austraOmensHandler;

        [SerializeField]
        private CriticalEffect criticalEffect;

        [Header("SafeCrit Modifiers")]
        [SerializeField]
        private int chanceIncreaseAmount;
        public int ChanceIncreaseAmount => chanceIncreaseAmount;

        [SerializeField]
        private int multiplierIncreaseAmount;
        /// <summary>
        /// The value is scaled by matches. Example: with multiplierIncreaseAmount 2 and a Safe-tier
        /// die showing a RandomPurify action, two criteria match and this returns 4; with no match
        /// it returns 0.
        /// </summary>
        public int MultiplierIncreaseAmount => multiplierIncreaseAmount * amountOfCriteriaMatch;

        /// <summary>
        /// Shared by both delegates and the property. It is reset at the start of every activation,
        /// so counts never carry over between actions.
        /// </summary>
        private int amountOfCriteriaMatch = 0;

        public override void Initialize(OmenInstance omenInstance)
        {
            austraOmensHandler.ActivateSafeCriticalOmenAction = () =>
            {
                amountOfCriteriaMatch = 0;
                // Nothing is counted unless the player currently has a critical effect; a null
                // result leaves the count at zero.
                CriticalEffect playerCriticalEffect = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerCriticalGetCriticalEffect();
                if (playerCriticalEffect != null)
                {
                    ActionInstance actionInstance = ReferenceSingleton<BattleHandler>.Instance.CurrentActionInstance;
                    if (actionInstance != null)
                    {
                        // Only dice actions are examined, so any other kind of action instance
                        // leaves the count at zero.
                        if (actionInstance is DiceInstance)
                        {
                            DiceInstance diceInstance = actionInstance as DiceInstance;
                            var battleAction = diceInstance.ActionFace.BattleAction;
                            // Matching uses substrings of the asset names, so renaming a tier or
                            // action asset changes whether it counts as safe.
                            if (diceInstance.Dice.DiceTier.name.Contains("Safe")
                            || diceInstance.Dice.DiceTier.name.Contains("Hex")
                            || battleAction.name.Contains("RandomPurify")
                            || battleAction.name.Contains("Confuse"))
                            {
                                playerCriticalEffect.CriticalSafeDie = true;
                            }
                            if (diceInstance.ActionFace.EnableSecondAction)
                            {
                                var secondBattleAction = diceInstance.ActionFace.SecondBattleAction;
                                if (secondBattleAction.name.Contains("RandomPurify")
                                || secondBattleAction.name.Contains("Confuse"))
                                {
                                    playerCriticalEffect.CriticalSafeDie = true;
                                }
                            }

                            // Safe and Hex each add one, so a tier name containing both words adds
                            // two.
                            if (diceInstance.Dice.DiceTier.name.Contains("Safe"))
                            {
                                amountOfCriteriaMatch += 1;
                            }

                            if (diceInstance.Dice.DiceTier.name.Contains("Hex"))
                            {
                                amountOfCriteriaMatch += 1;
                            }

                            // The first and second actions are merged with OR, so a criterion adds
                            // at most one even when both actions match.
                            bool randomPurifies = false;
                            if (battleAction.name.Contains("RandomPurify"))
                            {
                                randomPurifies = true;
                            }
                            if (!randomPurifies && diceInstance.ActionFace.EnableSecondAction)
                            {
                                if(diceInstance.ActionFace.SecondBattleAction.name.Contains("RandomPurify"))
                                {
                                    randomPurifies = true;
                                }
                            }
                            if(randomPurifies)
                            {
                                amountOfCriteriaMatch += 1;
                            }

                            bool confuses = false;
                            if (battleAction.name.Contains("Confuse"))
                            {
                                confuses = true;
                            }
                            if (!confuses && diceInstance.ActionFace.EnableSecondAction)
                            {
                                if (diceInstance.ActionFace.SecondBattleAction.name.Contains("Confuse"))
                                {
                                    confuses = true;
                                }
                            }
                            if (confuses)
                            {
                                amountOfCriteriaMatch += 1;
                            }


                            // Any name containing RandomConfuse also contains Confuse, so such an
                            // action adds one for the Confuse check above and one more here.
                            // Example: a Hex-tier die whose action is RandomConfuse scores Hex 1 +
                            // Confuse 1 + RandomConfuse 1 = 3.
                            bool randomConfuses = false;
                            if (battleAction.name.Contains("RandomConfuse"))
                            {
                                randomConfuses = true;
                            }
                            if (!randomConfuses && diceInstance.ActionFace.EnableSecondAction)
                            {
                                if (diceInstance.ActionFace.SecondBattleAction.name.Contains("RandomConfuse"))
                                {
                                    randomConfuses = true;
                                }
                            }
                            if (randomConfuses)
                            {
                                amountOfCriteriaMatch += 1;
                            }
                        }
                    }
                }
            };
            austraOmensHandler.DeactivateSafeCriticalOmenAction = () =>
            {
                amountOfCriteriaMatch = 0;
                criticalEffect.CriticalSafeDie = false;
            };
        }

        /// <summary>
        /// Assigns null instead of removing, which clears whatever delegates the handler holds at
        /// that moment.
        /// </summary>
        public override void OmenRemoved()
        {
            austraOmensHandler.ActivateSafeCriticalOmenAction = null;
            austraOmensHandler.DeactivateSafeCriticalOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The description shows the unscaled multiplierIncreaseAmount, because the match count
            // only exists during a critical.
            return Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(omenIDDescription), multiplierIncreaseAmount);
        }
    }
}
