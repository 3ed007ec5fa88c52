/*
 * Gives the misc handler a single-use check as SingularitySextantAction. The first call plays
 * feedback, marks the omen as used and returns true; later calls return false. The omen instance
 * is also added to the RestartEndBattleOmens list. The description puts
 * first-draw-phase-each-battle text before the base description.
 */
using System;
using System.Collections.Generic;
using GalreNia;
using GalreNia.LocalizationCore;
using UnityEngine;

namespace Astrea
{
    
    [CreateAssetMenu(fileName = "SingularitySextantOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SingularitySextant Omen Data")]
    public class SingularitySextantOmenData : OmenData
    {
        #region Variables
        [Header("Multiverse Cube")]
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [NonSerialized] private Func<bool> omenAction;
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
            
            startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Add(omenInstance);
            // Assignment replaces any delegate already stored there, and OmenRemoved sets the
            // field to null whatever it holds.
            miscOmensHandler.SingularitySextantAction = omenAction;
        }
        
        public override void OmenRemoved()
        {
            miscOmensHandler.SingularitySextantAction = null;
            startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Remove(omenInstance);
        }

        public override string OmenConvertedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedFirstDrawPhaseEachBattle(true) + base.OmenConvertedDescription();
        }
    }
}
