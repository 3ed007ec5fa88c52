/*
 * Base for omens that respond to the player converting dice. Initialize builds the subclass's
 * reaction once and adds it to the handler's OnPlayerConvertOmenActions. OmenRemoved takes that
 * stored delegate back out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    
    public abstract class ConvertOmenData : OmenData
    {
        #region Variables
        [Header("Convert Omen")]
        [SerializeField] protected MoonieOmensHandler moonieOmensHandler;

        /// <summary>
        /// Kept so that OmenRemoved passes back the same delegate instance that Initialize added.
        /// </summary>
        private Action<List<DiceInstance>> omenAction;
        #endregion Variables
        
        protected abstract Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance);
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = InitializeOmenAction(omenInstance);
            moonieOmensHandler.OnPlayerConvertOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            moonieOmensHandler.OnPlayerConvertOmenActions.Remove(omenAction);
        }
    }
}
