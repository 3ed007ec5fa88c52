using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    
    /// <summary>
    /// Base for charms that react to purification exceeding what the player and sentinels can
    /// receive; the excess amount is passed on.
    /// </summary>
    public class PlayerAndSentinelsExceededPurifyOmenData : OmenData
    {
        #region Variables
        private const string purifyReceiveThatExceedID = "PurifyReceiveThatExceed";
        
        [Header("Player and Sentinels Exceeded Purify Omen")]
        [SerializeField] private PurifyOmensHandler purifyOmensHandler;
        
        /// <summary>
        /// NonSerialized so the runtime delegate is not stored in the asset.
        /// </summary>
        [NonSerialized] private Action<int> omenAction;
        #endregion Variables
        

        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = exceededPurifyAmount =>
            {
                ExceededPurifyAction(exceededPurifyAmount, omenInstance);
            };
            
            purifyOmensHandler.OnPlayerAndSentinelsExceededPurifyActions.Add(omenAction);
        }

        /// <summary>
        /// Does nothing here; subclasses define the reaction.
        /// </summary>
        protected virtual void ExceededPurifyAction(int exceededPurifyAmount, OmenInstance omenInstance)
        {
        }

        public override void OmenRemoved()
        {
            purifyOmensHandler.OnPlayerAndSentinelsExceededPurifyActions.Remove(omenAction);
        }
        
        protected string GetPurifyReceiveThatExceedDescription()
        {
            return localizationManager.GetLocalizedString(purifyReceiveThatExceedID);
        }
    }
}
