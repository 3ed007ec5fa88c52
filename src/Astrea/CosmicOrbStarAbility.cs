/*
 * A star ability that casts a purify orb whose value is actionValue plus the player's cosmic dust
 * stacks. On activation, if a cosmic expansion stack is present, one stack is spent and the orb
 * hits all targets through allTargetsOmenLogic. Otherwise the inherited activation runs, with this
 * class overriding the battle action for the platinum star omen and the omen logic for the
 * shooting star omen. The description picks one of three purify texts under the same conditions,
 * but only in a battle scene; elsewhere it shows the random-enemy text with the plain actionValue.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CosmicOrbStarAbility", menuName = "Data/Battle/Effects/Orion/CosmicOrb Star Ability")]
    public class CosmicOrbStarAbility : ActivateStarAbility
    {
        [Header("Shooting Star Modifier Effects")]
        [SerializeField] Effect cosmicDustEffect;
        [SerializeField] Effect cosmicExpansionEffect; // while it has stars, all Targets are affected by the orb instead of 1 random enemy and 1 player
        [SerializeField] OmenLogic allTargetsOmenLogic;

        [Header("Omens")]
        [SerializeField] OrionOmensHandler orionOmensHandler;
        [SerializeField] PlatinumStarOmenData platinumStarOmenData;
        [SerializeField] ShootingStarOmenData shootingStarOmenData;

        [Header("Description")]
        [SerializeField] BattleActions.BattleAction randomEnemyPurifyAction; // First Description
        [SerializeField] BattleActions.BattleAction areaPurifyAction; // Second Description
        [SerializeField] BattleActions.BattleAction randomPurifyAction; // Third Description

        /// <summary>
        /// Resolved again on every access from the battle handler's player object, so it needs a
        /// live BattleHandler with a player.
        /// </summary>
        UnitEffects unitEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();
        const string CosmicOrbAllTargetsDescriptionID = "CosmicOrbAllTargetsDescription";

        protected override int GetModifiedActionValue()
        {
            // Read without feedback. For example, actionValue 3 with 2 dust stacks gives 5.
            return actionValue + GetCosmicDustEffectAmount(false);
        }

        public override string GetLocalizedDescription()
        {
            return GetLocalizedDescriptionWithCastOrb(GetLocalizedDescriptionWithModifications());
        }

        private string GetLocalizedDescriptionWithModifications()
        {
            // The default text. It is kept outside battle, and in battle when neither expansion
            // nor the shooting star omen applies.
            BattleActions.BattleAction battleActionApplied = randomEnemyPurifyAction;
            if (GameScenesUtils.IsBattleScene())
            {
                // Cosmic expansion is checked first, so it takes precedence over the shooting star
                // omen.
                if (unitEffects.IsEffectActive(cosmicExpansionEffect, true, true))
                {
                    battleActionApplied = areaPurifyAction;
                }
                else
                {
                    if (orionOmensHandler.IsShootingStarOmenActive(true))
                    {
                        battleActionApplied = randomPurifyAction;
                    }
                }

                // The dust amount is read with feedback on and passed to the action as a second
                // value next to the unmodified actionValue.
                int cosmicDustEffectAmount = GetCosmicDustEffectAmount(true);
                string localizedDescription = battleActionApplied.GetActionDescription(actionValue, cosmicDustEffectAmount);
                return localizedDescription;
            }
            else
            {
                return battleActionApplied.GetActionDescription(actionValue);
            }
        }

        public override void OnActivateStarAbility()
        {
            // Incremented before the branch, so casts on both paths are counted.
            ReferenceSingleton<BattleHandler>.Instance.PlayerDiceHolder.CosmicOrbCastedAmount++;

            // One cosmic expansion stack is spent on each cast that takes this branch.
            if (unitEffects.IsEffectActiveAndDecreaseEffect(cosmicExpansionEffect, 1, true, true))
            {
                PlaySFX();
                CheckDisableEnqueueNormalPurifyCorruptCoroutineAction();
                // The platinum star omen swaps in its area action. Otherwise the ability's own
                // battleAction is used.
                BattleActions.BattleAction battleActionToUse = orionOmensHandler.PlatinumStarOmenActive ? platinumStarOmenData.OrionAreaPlatinumStarAction : battleAction;
                // Uses the same dust-boosted value as the normal path, with the cast-orb object as
                // the source.
                allTargetsOmenLogic.ActivateOmen(battleActionToUse, GetModifiedActionValue(), null, GetCastOrbSource(), CorruptionPurifyModifierEnum.NONE, false);
            }
            else
            {
                base.OnActivateStarAbility();
            }
        }

        protected override BattleActions.BattleAction GetBattleAction()
        {
            if (orionOmensHandler.PlatinumStarOmenActive)
            {
                return platinumStarOmenData.OrionPlatinumStarAction;
            }
            else
            {
                return battleAction;
            }
        }

        protected override OmenLogic GetOmenLogic()
        {
            if (orionOmensHandler.IsShootingStarOmenActive(false))
            {
                return shootingStarOmenData.RandomTargetOmenLogic;
            }
            else
            {
                return omenLogic;
            }
        }

        /// <summary>
        /// The feedback flag is passed through. Description code passes true, and value calculation
        /// passes false.
        /// </summary>
        private int GetCosmicDustEffectAmount(bool activateFeedback)
        {
            return unitEffects.IsEffectActiveGetAmount(cosmicDustEffect, activateFeedback);
        }
    }
}
