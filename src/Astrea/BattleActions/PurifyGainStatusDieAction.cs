/*
 * Purifies, then three frames later casts a hex action from the same source. When
 * multiplePurifyAction is set, the purify comes from a purified-lightning action; otherwise it
 * comes from a plain purify action, and the inspector shows only the field for the chosen mode.
 * Single-target and area casts follow the same order and pass the amount straight through to the
 * purify.
 */
using System.Collections.Generic;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;


namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurifyGainStatusDieAction", menuName = "Data/Battle/Battle Actions/Moonie/PurifyGainStatusDie Action")]
    public class PurifyGainStatusDieAction : BattleAction
    {
        [Header("Purify Gain Status Die Action")]
        [SerializeField]
        private HexAction hexAction;
        /// <summary>
        /// Shown only when multiplePurifyAction is off; with it on, this reference is not read.
        /// </summary>
        [SerializeField, HideIf("multiplePurifyAction")]
        private PurifyAction purifyAction;
        [SerializeField]
        private bool multiplePurifyAction;
        [SerializeField, ShowIf("multiplePurifyAction")]
        private PurifiedLightningAction purifiedLightningAction;

        public HexAction HexAction
        {
            get => hexAction;
        }

        public PurifyAction PurifyAction
        {
            get => purifyAction;
        }

        public bool MultiplePurifyAction
        {
            get => multiplePurifyAction;
        }

        public PurifiedLightningAction PurifiedLightningAction
        {
            get => purifiedLightningAction;
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            if (multiplePurifyAction)
            {
                purifiedLightningAction.AreaCastTargetAmount(targets, amount, source);
            }
            else
            {
                purifyAction.AreaCastTargetAmount(targets, amount, source);
            }
            
            // Deferred three frames through the coroutine handler singleton, so the hex is cast
            // after this method and the purify call have returned. The hex takes only the source,
            // not the targets.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, delegate
            {
                hexAction.Cast(source);
            });
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (multiplePurifyAction)
            {
                purifiedLightningAction.CastTargetAmount(target, amount, source);
            }
            else
            {
                purifyAction.CastTargetAmount(target, amount, source);
            }

            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, delegate
            {
                hexAction.Cast(source);
            });
        }
    }
}
