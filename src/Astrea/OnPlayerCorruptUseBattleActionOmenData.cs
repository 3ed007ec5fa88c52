/*
 * Counts player corruption of enemies toward a battle action. Each corrupt-enemy report goes
 * through ActivateOmenWithCorruptAmount, which by default calls ActivateOmen once whatever the
 * amount. After that, blinking feedback is switched on or off and the displayed counter is
 * refreshed. Subclasses override ActivateOmenWithCorruptAmount to weigh the amount. They can also
 * use the protected text helpers, one of which reads the plain chant from a linked
 * OnPlayerCorruptEnemyOmenData.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.LocalizationCore;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "OnPlayerCorruptUseBattleActionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerCorruptUseBattleActionOmenData")]
    public class OnPlayerCorruptUseBattleActionOmenData : OmenData
    {
        #region Variables
        private const string everyCorruptOnEnemyChantTextID = "EveryCorruptEnemyChant";

        [Header("On Player Purify Use Battle Action")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] private bool corruptionTimes;
        /// <summary>
        /// Hidden in the inspector while corruptionTimes is set.
        /// GetWheneverCorruptEnemyChantLocalized reads from this field, so it has to be assigned
        /// wherever that helper is used.
        /// </summary>
        [SerializeField] [HideIf("corruptionTimes")] private OnPlayerCorruptEnemyOmenData onPlayerCorruptEnemyOmenData;
        
        private Action<GameObject, int> omenAction;
        #endregion Variables
        
        
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (enemyTarget, corruptAmount) =>
            {
                ActivateOmenWithCorruptAmount(corruptAmount);
                
                // Runs after the activation, so it reads counter as the activation left it. With
                // TriggerAmount 5, blinking plays only while counter is 4 and is stopped
                // otherwise.
                if (OmenAboutToTrigger())
                    omenInstance.PlayBlinkingFeedback();
                else
                    omenInstance.StopBlinkingFeedback();

                omenInstance.UpdateOmenCounter();
            };

            miscOmensHandler.OnPlayerCorruptEnemyOmenActions.Add(omenAction);
        }

        protected virtual void ActivateOmenWithCorruptAmount(int corruptAmount)
        {
            ActivateOmen();
        }
        
        private bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 1;
        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnPlayerCorruptEnemyOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            string actionDescription = BattleAction.GetActionDescription(ActionValue);
            
            return CheckAppendCounterKeptBetweenBattlesDescription(
                    Smart.Format(localizationManager.GetLocalizedString(everyCorruptOnEnemyChantTextID),
                       TriggerAmount)
                + localizationManager.GetLocalizedSpace() +
                actionDescription.LowercaseFirst());
        }

        protected string GetCorruptEnemyChantWithCounterTextWithCheckCounterKept()
        {
            return CheckAppendCounterKeptBetweenBattlesDescription(localizationManager.GetLocalizedWhenThisCounterReaches());
        }

        protected string GetWheneverCorruptEnemyChantLocalized()
        {
            // Appends a space so that more text can follow the chant directly.
            return onPlayerCorruptEnemyOmenData.GetWheneverCorruptEnemyChantLocalized() + localizationManager.GetLocalizedSpace();
        }
    }
}
