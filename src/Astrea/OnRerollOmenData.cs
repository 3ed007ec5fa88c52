/*
 * Base for omens that react to the player rerolling dice. Initialize takes the subclass's reaction
 * from InitializeOmenAction, stores it and adds it to the reroll list. OmenRemoved removes that
 * same stored delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    
    public abstract class OnRerollOmenData : OmenData
    {
        #region Variables
        [Header("Reroll Counter")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;

        private Action<List<DiceInstance>> omenAction;
        #endregion Variables
        
        protected abstract Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance);
        
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = InitializeOmenAction(omenInstance);
            miscOmensHandler.OnPlayerRerollOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            miscOmensHandler.OnPlayerRerollOmenActions.Remove(omenAction);
        }
    }
}
