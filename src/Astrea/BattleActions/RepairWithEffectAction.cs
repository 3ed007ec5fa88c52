/*
 * A repair variant that revives one companion, adds an effect to it, and then spawns and rolls its
 * dice. The work is staged: the repair happens at once, the effect five frames later, and the dice
 * and VFX five frames after that. Area casts are not overridden, so they repair without adding the
 * effect.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RepairWithEffectAction", menuName = "Data/Battle/Battle Actions/Hevelius/RepairWithEffect Action")]
    public class RepairWithEffectAction : RepairAction
    {
        [Header("RepairWithEffect Action")]
        [SerializeField] private Effect effect;

        /// <summary>
        /// When blast is off, the effect is also checked with activation right after it is added;
        /// when blast is on, it is only added.
        /// </summary>
        [SerializeField] private bool blast;

        public Effect Effect => effect;
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.NoInteractionState);
            
            InitializeCompanion(target, true);

            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, delegate
            {
                // This is the same lookup as GetAliveCompanion, so the effect lands on the revived
                // companion rather than on the broken object.
                UnitEffects altarUnitEffects = target.transform.parent.parent.GetFirstChild().GetComponent<UnitEffects>();
                altarUnitEffects.AddEffect(effect, amount);

                if (!blast)
                {
                    altarUnitEffects.IsEffectActiveWithActivation(effect);
                }
                
                GameObject aliveCompanion = GetAliveCompanion(target);
                List<bool> boostedList = new List<bool>();
                boostedList.Add(aliveCompanion.GetComponent<CompanionEffects>().WasBoosted);
                
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, delegate
                {
                    List<GameObject> gameObjects = new List<GameObject>();
                    gameObjects.Add(aliveCompanion);
                    SpawnCompanionDice(gameObjects, false, source, boostedList);

                    SpawnVFX(GetVFXOwnerPosition(target));
                });
            });
        }
    }
}
