/*
 * Fires an omen when the player applies corruption of at least minimumCorruptAmount. The delegate
 * built in Initialize receives a target and an amount from the player-corrupt list, plays feedback
 * and activates the omen on that target. Subscribing is split out and omenAction is protected, so
 * a subclass can assign its own delegate before subscribing. OmenRemoved removes whichever
 * delegate is stored. The description uses a plain chant for minimums of 1 or less and a formatted
 * minimum chant otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GalreNia.LocalizationCore;
using GalreNia;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "OnPlayerCorruptOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerCorrupt Omen Data")]
    public class OnPlayerCorruptOmenData : OmenData
    {
        #region Variables
        private const string wheneverCorruptChantID = "CorruptChant";
        private const string corruptMinimumChantID = "CorruptMinimumChant";

        [Header("On Player Corrupt Enemy Omen")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] private int minimumCorruptAmount;
        
        /// <summary>
        /// Must be assigned before SubscribeActionToMiscOmensHandler runs, because that method adds
        /// whatever this field holds at the time.
        /// </summary>
        protected Action<GameObject, int> omenAction;
        #endregion Variables

        
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (target, corruptAmount) =>
            {
                if (IsMinimumCorruptAmount(corruptAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmen(target);
                }
            };

            SubscribeActionToMiscOmensHandler();
        }

        protected void SubscribeActionToMiscOmensHandler()
        {
            miscOmensHandler.OnPlayerCorruptOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnPlayerCorruptOmenActions.Remove(omenAction);
        }

        protected bool IsMinimumCorruptAmount(int corruptAmount)
        {
            // The check is inclusive: with a minimum of 2, an amount of 2 passes.
            return corruptAmount >= minimumCorruptAmount;
        }

        public override string OmenConvertedDescription()
        {
            string localizedDescription = "";
            
            if (minimumCorruptAmount <= 1)
                localizedDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(wheneverCorruptChantID);
            else
                localizedDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance
                    .GetLocalizedString(corruptMinimumChantID), minimumCorruptAmount);
            
            return localizedDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
