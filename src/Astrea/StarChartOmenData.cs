/*
 * Gives the misc handler a single-use check as StarChartAction. The first call plays feedback,
 * marks the omen as used and returns true; later calls return false. The omen instance joins
 * RestartStartTurnOmens on Initialize and leaves it, together with the delegate, in OmenRemoved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StarChartOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/StarChart Omen Data")]
    public class StarChartOmenData : OmenData
    {
        #region Variables
        [Header("Multiverse Cube")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [NonSerialized] private Func<bool> omenAction;
        /// <summary>
        /// Kept so that OmenRemoved removes the same instance from the restart list.
        /// </summary>
        [NonSerialized] private OmenInstance omenInstance;
        #endregion Variables
        

        
        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            
            omenAction = () =>
            {
                if (!AlreadyUsed)
                {
                    omenInstance.ActivateOmenFeedback();
                    ToggleAlreadyUsed(true);
                    return true;
                }

                return false;
            };
            
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Add(omenInstance);
            // Overwrites any delegate already assigned; OmenRemoved clears it to null.
            miscOmensHandler.StarChartAction = omenAction;
        }
        
        public override void OmenRemoved()
        {
            miscOmensHandler.StarChartAction = null;
            startBattleStartEndTurnOmensHandler.RestartStartTurnOmens.Remove(omenInstance);
        }
    }
}
