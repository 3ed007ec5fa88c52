/*
 * Fires an omen when the player corrupts an enemy by at least minimumCorruptAmount. Initialize
 * registers a delegate on the corrupt-enemy list that checks the amount, plays feedback and calls
 * ActivateOnCorruptEnemyOmen with the enemy; subclasses can override that method. OmenRemoved
 * unregisters the same delegate. The description puts a plain or minimum-amount chant before the
 * base description. Its plain-chant getter is public, so other omen data can reuse it.
 */
using System;
using System.Collections.Generic;
using GalreNia.LocalizationCore;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "OnPlayerCorruptEnemyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerCorruptEnemy Omen Data")]
    public class OnPlayerCorruptEnemyOmenData : OmenData
    {
        #region Variables
        protected const string wheneverCorruptEnemyChantID = "CorruptEnemyChant";
        protected const string corruptEnemyMinimumChantID = "CorruptEnemyMinimumChant";

        [Header("On Player Corrupt Enemy Omen")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        /// <summary>
        /// The threshold is inclusive: a value of 3 accepts a corrupt amount of 3 or more.
        /// </summary>
        [SerializeField] private int minimumCorruptAmount;
        
        private Action<GameObject, int> omenAction;
        #endregion Variables
        
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (enemyTarget, corruptAmount) =>
            {
                if (IsMinimunCorruptAmount(corruptAmount))
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOnCorruptEnemyOmen(enemyTarget);
                }
            };

            miscOmensHandler.OnPlayerCorruptEnemyOmenActions.Add(omenAction);
        }

        /// <summary>
        /// The default passes the corrupted enemy to ActivateOmen as the target.
        /// </summary>
        protected virtual void ActivateOnCorruptEnemyOmen(GameObject enemyTarget)
        {
            ActivateOmen(enemyTarget);
        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnPlayerCorruptEnemyOmenActions.Remove(omenAction);
        }

        private bool IsMinimunCorruptAmount(int corruptAmount)
        {
            return corruptAmount >= minimumCorruptAmount;
        }

        public override string OmenConvertedDescription()
        {
            return GetOnCorruptEnemyDescription() + localizationManager.GetLocalizedSpace() + base.OmenConvertedDescription();
        }

        protected string GetOnCorruptEnemyDescription()
        {
            string localizedDescription = "";
            
            // A minimum of 1 or less reads as any corruption, so only minimums of 2 and up are
            // formatted into the minimum chant. For example, 3 is inserted into that text.
            if (minimumCorruptAmount <= 1)
                localizedDescription = GetWheneverCorruptEnemyChantLocalized();
            else
                localizedDescription = Smart.Format(localizationManager
                    .GetLocalizedString(corruptEnemyMinimumChantID), minimumCorruptAmount);

            return localizedDescription;
        }

        public string GetWheneverCorruptEnemyChantLocalized()
        {
            return localizationManager.GetLocalizedString(wheneverCorruptEnemyChantID);
        }
    }
}
