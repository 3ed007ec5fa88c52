/*
 * Casts the battle action on a random active unit after first storing a second unit in
 * BattleHandler.RandomPurifySecondTarget. When the source is on the player's side and
 * IsUnitWithElectrostaticField yields a unit, both the stored second target and the cast target
 * become that unit. Otherwise each one is drawn at random from the active units.
 */
using DemiLib;
using System.Collections.Generic;
using UnityEngine;
namespace Astrea
{
    [CreateAssetMenu(fileName = "BattleActionToRandomTargetRandomPurifyCorruptOmenLogic",
    menuName = "Data/Battle/Omens System/Omen Logic/BattleActionToRandomTargetRandomPurifyCorrupt Omen Logic")]
    public class BattleActionToRandomTargetRandomPurifyCorruptOmenLogic : OmenLogic
    {
        [Header("Units")]
        [SerializeField]
        private CurrentActiveUnits currentActiveUnits;
        public override void ActivateOmen(BattleActions.BattleAction battleAction, int actionValue, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            GameObject randomTarget = null;
            List<GameObject> allUnits = currentActiveUnits.GetCurrentActiveUnits();
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                GameObject unitToJumpToAfterSelect = currentActiveUnits.IsUnitWithElectrostaticField(null);
                // Unity's implicit bool conversion makes a null or destroyed unit count as none
                // found.
                if (unitToJumpToAfterSelect)
                {
                    ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = unitToJumpToAfterSelect;
                    randomTarget = unitToJumpToAfterSelect;
                }
                else
                {
                    // These are two separate PickRandom calls, so the stored second target and the
                    // cast target are drawn independently and may or may not be the same unit.
                    ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = allUnits.PickRandom();
                    randomTarget = allUnits.PickRandom();
                }
            }
            else
            {
                ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget = allUnits.PickRandom();
                randomTarget = allUnits.PickRandom();
            }

            battleAction.CastTargetAmount(randomTarget, actionValue, source);
        }
    }
}
