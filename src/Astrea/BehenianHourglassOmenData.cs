/*
 * Sets the Sothis handler's behenianChakramActive flag while the omen is held and clears it on
 * removal. The inherited start-of-battle registration and removal still run through the base
 * calls. The description gets one extra localized line.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BehenianHourglassOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/BehenianHourglassOmenData")]
    public class BehenianHourglassOmenData : OnStartOfBattleOmenData
    {
        [SerializeField]
        private SothisOmensHandler sothisOmensHandler;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            sothisOmensHandler.behenianChakramActive = true;
            
            base.Initialize(omenInstance);
        }
        
        public override void OmenRemoved()
        {
            sothisOmensHandler.behenianChakramActive = false;
            
            base.OmenRemoved();
        }
        
        public override string OmenConvertedDescription()
        {
            // The base description comes first, then the "BehenianChakram_D" string on a new line.
            return base.OmenConvertedDescription() + "\n" + localizationManager.GetLocalizedString("BehenianChakram_D");
        }
    }
}
