/*
 * A star ability that casts a light-shield orb with strength actionValue plus vow reinforcement
 * stacks. Protective sacrament stacks redirect it to a player-targeted cast, and brightful decree
 * stacks redirect it to an all-enemies cast; each adds its own stack count, and both can fire in
 * one activation. Activation removes those modifier effects and adds everything cast to
 * playerDiceHolder.GoddessVerdictAmount. When neither modifier is present, the inherited
 * activation runs with the vow-boosted value. The description follows the same branches in a
 * battle scene and writes boosted values as "total(a+b+c)".
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DevotionOrbStarAbility", menuName = "Data/Battle/Effects/Orion/DevotionOrb Star Ability")]
    public class DevotionOrbStarAbility : ActivateStarAbility
    {
        [Header("Devotion Orb")]
        [SerializeField] Effect vowReinforcementEffect; // This effect must increse Devotion Orb amount by its own amount. It is important to have it here.
        [SerializeField] Effect protectiveSacramentEffect;
        [SerializeField] Effect brightfulDecreeEffect;
        [SerializeField] OmenLogic playerOmenLogic;
        [SerializeField] OmenLogic allEnemiesOmenLogic;
        [SerializeField] PlayerDiceHolder playerDiceHolder;

        [Header("Description")]
        [SerializeField] BattleActions.BattleAction randomTargetLightShieldAction;
        [SerializeField] BattleActions.BattleAction playerSelfLightShieldAction;
        [SerializeField] BattleActions.BattleAction areaEnemyLightShieldAction;

        UnitEffects unitEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();

        public override string GetLocalizedDescription()
        {
            // Filled with one or two light-shield lines, then inserted as the single argument of
            // the cast-orb text.
            string finalDescriptionOf2ndParameter = "";
            if (GameScenesUtils.IsBattleScene())
            {
                // Only reads the amounts, with feedback. Removal happens in OnActivateStarAbility.
                int protctiveSacramentEffectAmount = unitEffects.IsEffectActiveGetAmount(protectiveSacramentEffect, true);
                int brightfulDecreeEffectAmount = unitEffects.IsEffectActiveGetAmount(brightfulDecreeEffect, true);
                if (protctiveSacramentEffectAmount > 0 && brightfulDecreeEffectAmount > 0)
                {
                    // The -3 variant is itself treated as a format string, and its argument is the
                    // value text from GetDefensiveStarModifierText.
                    string playerSelfOmenLocalizedDescription = playerSelfLightShieldAction.GetActionDescription(-3).ToString();
                    string areaEnemyOmenLocalizedDescription = areaEnemyLightShieldAction.GetActionDescription(-3).ToString();
                    // Both modifiers present: the player line and the enemy line are joined by a
                    // newline, and each line uses its own stack count.
                    finalDescriptionOf2ndParameter = Smart.Format(playerSelfOmenLocalizedDescription, GetDefensiveStarModifierText(protctiveSacramentEffectAmount)) + "\n" + Smart.Format(areaEnemyOmenLocalizedDescription, GetDefensiveStarModifierText(brightfulDecreeEffectAmount));
                }
                else if (protctiveSacramentEffectAmount > 0)
                {
                    finalDescriptionOf2ndParameter = Smart.Format(playerSelfLightShieldAction.GetActionDescription(-3), GetDefensiveStarModifierText(protctiveSacramentEffectAmount));
                }
                else if (brightfulDecreeEffectAmount > 0)
                {
                    finalDescriptionOf2ndParameter = Smart.Format(areaEnemyLightShieldAction.GetActionDescription(-3), GetDefensiveStarModifierText(brightfulDecreeEffectAmount));
                }
                else
                {
                    finalDescriptionOf2ndParameter = GetDefaultLightShieldFinalDescription();
                }
            }
            else
            {
                // Outside battle no effects are queried, so only the default random-target line is
                // possible.
                finalDescriptionOf2ndParameter = GetDefaultLightShieldFinalDescription();
            }

            return Smart.Format(GetCastOrbLocalizedDescription(), finalDescriptionOf2ndParameter);
        }

        private string GetDefaultLightShieldFinalDescription()
        {
            // Passes 0, so only vow reinforcement can raise the shown value.
            return Smart.Format(randomTargetLightShieldAction.GetActionDescription(-3), GetDefensiveStarModifierText(0));
        }

        /// <summary>
        /// Example: actionValue 4, vow 2 and target modifier 3 give "9(4+2+3)". With no modifiers,
        /// or outside battle, the text is just "4".
        /// </summary>
        private string GetDefensiveStarModifierText(int targetModifierAmount)
        {
            if (GameScenesUtils.IsBattleScene())
            {
                int vowReinforcementEffectAmount = GetVowReinforcementEffectAmount(false);
                if ((vowReinforcementEffectAmount > 0) && (targetModifierAmount > 0))
                {
                    return (actionValue + vowReinforcementEffectAmount + targetModifierAmount) + string.Format("({0}+{1}+{2})", actionValue, vowReinforcementEffectAmount, targetModifierAmount);
                }
                else if(vowReinforcementEffectAmount > 0)
                {
                    return (actionValue + vowReinforcementEffectAmount) + string.Format("({0}+{1})", actionValue, vowReinforcementEffectAmount);
                }
                else if (targetModifierAmount > 0)
                {
                    return (actionValue + targetModifierAmount) + string.Format("({0}+{1})", actionValue, targetModifierAmount);
                }
            }

            return actionValue.ToString();
        }

        public override void OnActivateStarAbility()
        {
            // Reading and removing in one step means each modifier applies to a single cast.
            int protctiveSacramentEffectAmount = unitEffects.IsEffectActiveGetAmountAndRemoveEffect(protectiveSacramentEffect, true);
            int brightfulDecreeEffectAmount = unitEffects.IsEffectActiveGetAmountAndRemoveEffect(brightfulDecreeEffect, true);

            // Both values are computed before the branch. For example, actionValue 4, vow 1 and
            // sacrament 2 give 7.
            int finalPlayerTargetAmount = GetModifiedActionValue(protctiveSacramentEffectAmount);
            int finalEnemiesTargetAmount = GetModifiedActionValue(brightfulDecreeEffectAmount);
            if (protctiveSacramentEffectAmount > 0 && brightfulDecreeEffectAmount > 0)
            {
                PlaySFX();
                playerDiceHolder.GoddessVerdictAmount += finalPlayerTargetAmount;
                // The enemy amount is counted once per active corrupted animal. For example, 5
                // across 3 animals adds 15.
                playerDiceHolder.GoddessVerdictAmount += (finalEnemiesTargetAmount * (currentCorruptedAnimals.activeCorruptedAnimals.Count));
                // Both omens use the ability's own battleAction with the player object as the
                // source.
                playerOmenLogic.ActivateOmen(battleAction, finalPlayerTargetAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, CorruptionPurifyModifierEnum.NONE, false);
                allEnemiesOmenLogic.ActivateOmen(battleAction, finalEnemiesTargetAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, CorruptionPurifyModifierEnum.NONE, false);
            }
            else if (protctiveSacramentEffectAmount > 0)
            {
                PlaySFX();
                playerDiceHolder.GoddessVerdictAmount += finalPlayerTargetAmount;
                playerOmenLogic.ActivateOmen(battleAction, finalPlayerTargetAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, CorruptionPurifyModifierEnum.NONE, false);
            }
            else if (brightfulDecreeEffectAmount > 0)
            {
                PlaySFX();
                playerDiceHolder.GoddessVerdictAmount += (finalEnemiesTargetAmount * (currentCorruptedAnimals.activeCorruptedAnimals.Count));
                allEnemiesOmenLogic.ActivateOmen(battleAction, finalEnemiesTargetAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, CorruptionPurifyModifierEnum.NONE, false);
            }
            else
            {
                // The verdict gets actionValue plus vow, the same value the inherited activation
                // is expected to cast through the override below.
                playerDiceHolder.GoddessVerdictAmount += GetModifiedActionValue();
                base.OnActivateStarAbility();
            }
        }

        protected override int GetModifiedActionValue()
        {
            // Read without feedback.
            return actionValue + GetVowReinforcementEffectAmount(false);
        }

        private int GetModifiedActionValue(int targetModifierAmount)
        {
            return GetModifiedActionValue() + targetModifierAmount;
        }

        private int GetVowReinforcementEffectAmount(bool activateFeedback)
        {
            return unitEffects.IsEffectActiveGetAmount(vowReinforcementEffect, activateFeedback);
        }
    }
}
