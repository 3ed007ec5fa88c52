/*
 * The base for omens that fire at battle start. Initialize stores a delegate in omenAction and
 * adds it to the handler's start-of-battle list. That delegate plays feedback at once and calls
 * ActivateOmen 0.6 s later. Subclasses replace omenAction or reuse StartOfBattleOmenAction, then
 * call AddToStartOfBattleOmenActions. OmenRemoved removes whatever omenAction currently holds. The
 * description helpers let subclasses include or skip the start-of-battle prefix.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnStartOfBattleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnStartOfBattle Omen Data")]
    public class OnStartOfBattleOmenData : OmenData
    {
        [Header("OnStartOfBattle Omen")]
        [SerializeField]
        protected StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        /// <summary>
        /// Shared with subclasses. It must be assigned before AddToStartOfBattleOmenActions and
        /// left unchanged until OmenRemoved, which removes by this current value.
        /// </summary>
        protected Action omenAction;

        private const string startOfBattleTextID = "StartBatChant";

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                StartOfBattleOmenAction(omenInstance)();
            };

            AddToStartOfBattleOmenActions();
        }

        /// <summary>
        /// Returns a new delegate on each call, so callers wanting to remove it later must keep the
        /// returned value.
        /// </summary>
        protected Action StartOfBattleOmenAction(OmenInstance omenInstance)
        {
            return () =>
            {
                omenInstance.ActivateOmenFeedback();
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    ActivateOmen();
                });
            };
        }

        /// <summary>
        /// Adds omenAction as it is at call time, so an unassigned field would add null.
        /// </summary>
        protected void AddToStartOfBattleOmenActions()
        {
            startBattleStartEndTurnOmensHandler.StartOfBattleOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.StartOfBattleOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            var startOfBattleText = GetStartOfBattleLocalizedDescription();
            var baseDescription = base.OmenConvertedDescription();
            return startOfBattleText + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + baseDescription;
        }

        /// <summary>
        /// Skips this class's prefix and returns the OmenData description directly.
        /// </summary>
        protected string GetOmenConvertedDescriptionWithoutStartOfBattleDescription()
        {
            return base.OmenConvertedDescription();
        }
        
        /// <summary>
        /// Public so other omens can reuse the same start-of-battle wording.
        /// </summary>
        public string GetStartOfBattleLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(startOfBattleTextID);
        }
    }
}
