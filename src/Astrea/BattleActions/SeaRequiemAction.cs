/*
 * Purifies with a piercing purify and is castable only while at least one active corrupted unit
 * has corruption at or below the action value. CheckCondition applies the same test to a single
 * target. AddSeaRequiem separately casts the sea requiem effect on the player, scaled by
 * seaRequiemIncreaseAmount.
 */
namespace Astrea.BattleActions
{
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SeaRequiemAction", menuName = "Data/Battle/Battle Actions/Cellarius/SeaRequiem Action")]
    /// <summary>
    /// Used by Cellarius
    /// Only active if an enemy has less corruption than the player runic power
    /// PURIFY PIERCES DICE
    /// </summary>
    public class SeaRequiemAction : BattleAction
    {
        [Header("Sea Requiem")]
        [SerializeField] private PurifyAction purifyAction = default;

        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField] private int seaRequiemIncreaseAmount;
        [SerializeField] private DefaultEffectAction seaRequiemEffectAction = default;

        public int SeaRequiemIncreaseAmount { get => this.seaRequiemIncreaseAmount; }

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            List<GameObject> corruptedAnimals = this.currentCorruptedAnimals.activeCorruptedAnimals;
            bool activeTerm = false;

            // Every active unit is scanned, and an empty list leaves the result false. For
            // example, corruptions 12 and 30 with action value 15 give true, because 12 <= 15.
            for (int i = 0; i < corruptedAnimals.Count; i++)
            {
                if (corruptedAnimals[i].GetComponent<CorruptionStats>().CurrentCorruption <=
                    actionValue)
                {
                    activeTerm = true;
                }
            }

            return activeTerm;
        }

        public override bool CheckCondition(GameObject target, int actionValue)
        {
            return target.GetComponent<CorruptionStats>().CurrentCorruption <=
                    actionValue;
        }

        public override void CastTargetAmount(
            GameObject corruptedAnimal,
            int purifyAmount,
            GameObject source
        )
        {
            // Uses the pierce variant of the purify action rather than CastTargetAmount.
            this.purifyAction.CastTargetAmountPierce(corruptedAnimal, purifyAmount, source);
        }

        public void AddSeaRequiem(int seaRequiemAmount)
        {
            // With seaRequiemIncreaseAmount 2 and seaRequiemAmount 3, 6 is cast on the player with
            // a null source.
            this.seaRequiemEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject,
                this.seaRequiemIncreaseAmount * seaRequiemAmount,
                null);
        }
    }
}
