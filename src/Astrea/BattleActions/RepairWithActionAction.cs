/*
 * A repair variant that, after repairing, fires a further battle action through an OmenLogic. It
 * can also flag companions to get their previous effects back when repaired. UseDirectDescription
 * and AllSentinels are only stored here and exposed as properties.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RepairWithActionAction", menuName = "Data/Battle/Battle Actions/Hevelius/RepairWithAction Action")]
    public class RepairWithActionAction : RepairAction
    {
        [Header("RepairWithEffect Action")]
        [SerializeField] private BattleAction battleAction;

        [SerializeField] private OmenLogic actionLogic;

        public BattleAction BattleAction => battleAction;

        [Header("Description")]
        [SerializeField] private bool useDirectDescription;
        
        [SerializeField] private bool allSentinels;

        [SerializeField] private bool restorePreviousEffects;
        
        public bool UseDirectDescription => useDirectDescription;

        public bool AllSentinels => allSentinels;

        public bool RestorePreviousEffects => restorePreviousEffects;
        
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The restore flag is set before CastTarget, so it is already in place when the repair
            // reinitializes the companion.
            if (restorePreviousEffects)
            {
                CompanionEffects companionEffects = GetAliveCompanion(target).GetComponent<CompanionEffects>();
                companionEffects.SetNextTimeRepairedRestorePreviousEffects(true);
            }
            
            CastTarget(target, source);
            // The follow-up gets the amount unchanged and no target.
            actionLogic.ActivateOmen(battleAction, amount, null, source, CorruptionPurifyModifierEnum.NONE);
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            if (restorePreviousEffects)
            {
                foreach (GameObject target in targets)
                {
                    GetAliveCompanion(target).GetComponent<CompanionEffects>().SetNextTimeRepairedRestorePreviousEffects(true);
                }
            }

            AreaCastTarget(targets, source);

            // Four frames after the area repair starts, the follow-up fires once with amount times
            // the number of targets. For example, 3 targets at amount 2 gives 6.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 4, delegate
            {
                actionLogic.ActivateOmen(battleAction, targets.Count * amount, null, source, CorruptionPurifyModifierEnum.NONE);
            });
        }
    }
}
