/*
 * Omen that runs the configured convert action on a corrupted enemy's dice. It checks the basic
 * die if spawned, and the boost die if spawned and the enemy is boosted. Each die is selected only
 * if the convert action's condition accepts it. The final convert step runs once, and only when at
 * least one die was selected.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "Forgotten Letter OmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/ForgottenLetterOmenData")]
    public class ForgottenLetterOmenData : OnPlayerCorruptEnemyOmenData
    {
        [Header("Forgotten Letter")]
        [SerializeField] ConvertAction convertAction;

        public override void ActivateOmen(GameObject target = null)
        {
            bool enemyHasDie = false;

            UnitsDiceActivation enemyDice = target.GetComponent<UnitsDiceActivation>();

            if (enemyDice.BasicDiceSpawned)
            {
                DiceInstance basicDice = enemyDice.BasicDiceInstance;
                if (convertAction.CheckCondition(basicDice))
                {
                    convertAction.DiceSelected(basicDice);
                    enemyHasDie = true;
                }
            }

            // The boost die counts only while the enemy is boosted; a spawned boost die on an
            // unboosted enemy is left alone.
            if (enemyDice.BoostDiceSpawned && enemyDice.IsBoosted)
            {
                DiceInstance boostDice = enemyDice.BoostDiceInstance;
                if (convertAction.CheckCondition(boostDice))
                {
                    convertAction.DiceSelected(boostDice);
                    enemyHasDie = true;
                }
            }


            // With both dice selected this still runs a single time, and with none selected it is
            // skipped.
            if (enemyHasDie)
            {
                convertAction.ConvertKickOmen();
            }
        }


    }
}
