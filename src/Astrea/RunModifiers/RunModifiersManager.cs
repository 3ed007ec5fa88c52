/*
 * Scene singleton that run modifiers write their effects into. Initializing walks the handler's
 * active modifiers and lets each set flags or values or append to the lists here. Start-of-battle
 * callbacks run from a coroutine with a pause after each one. Forge modifiers are chained over
 * reward dice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.RunModifiers
{
    /// <summary>
    /// Run modifiers manager.
    /// </summary>
    public class RunModifiersManager : ReferenceSingleton<RunModifiersManager>
    {
        [Header("Assets")]
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler = null;
        [SerializeField] private RunModifiersHandler runModifiersHandler = null;

        /// <summary>
        /// Appended to during initialization and run in order by
        /// ActivateStartOfBattleRunModifierActions; nothing here empties it, so initializing twice
        /// queues each callback twice.
        /// </summary>
        [HideInInspector] public List<Action> StartOfBattleRunModifierActions = new List<Action>();
        [HideInInspector] public List<OmenData> StartRunWithBlessingRunModifierBlessings = new List<OmenData>();

        [HideInInspector] public bool DiceCantBeSkippedRunModifierActive = false;
        [HideInInspector] public float IncreaseEnemiesMaxCorruptionRunModifierAmount = 0;
        [HideInInspector] public DiceClearingReward OnlySpecificChestRunModifierDiceClearingReward = null;
        [HideInInspector] public bool MandatoryActionsDontNeedToBeUsedRunModifierActive = false;
        [HideInInspector] public bool DontDiscardDiceAtTheEndOfTurnRunModifierActive = false;
        [HideInInspector] public bool DoubleStarShardsRunModifierActive = false;
        [HideInInspector] public List<DiceRewardForgeModifier> DiceRewardForgeModifierRunModifiers = null;
        
        public void InitializeRunModifiers()
        {
            // Reads the handler's active list, so that list must be filled before this runs.
            for (int i = 0; i < runModifiersHandler.ActiveRunModifiers.Count; i++)
            {
                SpawnRunModifier(runModifiersHandler.ActiveRunModifiers[i]);
            }
        }

        private void SpawnRunModifier(RunModifier runModifier)
        {
            runModifier.Initialize();
        }

        public IEnumerator ActivateStartOfBattleRunModifierActions()
        {
            for (int i = 0; i < StartOfBattleRunModifierActions.Count; i++)
            {
                StartOfBattleRunModifierActions[i]();

                // Waits after every callback, the last included: with 3 callbacks and a 0.5 s gap,
                // the coroutine takes 1.5 s.
                yield return new WaitForSeconds(startBattleStartEndTurnOmensHandler.TimeBetweenOmenFeedback);
            }
        }

        public List<Dice> GetModifiedDiceRunModifier(List<Dice> diceList)
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                for (int j = 0; j < DiceRewardForgeModifierRunModifiers.Count; j++)
                {
                    // Each modifier receives the previous one's output, so with A then B a die
                    // becomes B(A(die)); the list passed in is changed in place and also returned.
                    diceList[i] = DiceRewardForgeModifierRunModifiers[j].GetModifiedDice(diceList[i]);
                }
            }

            return diceList;
        }
    }
}
