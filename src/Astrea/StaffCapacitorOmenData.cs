/*
 * Variant of the enemy purify bonus whose modifier adds additionalPurifyAmount only while the
 * player has no active companions, and plays the omen feedback when the bonus applies. It supplies
 * its modifier by overriding GetPurifyOmenAction instead of registering one itself.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu( fileName = "StaffCapacitorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/StaffCapacitor Omen Data" )]
    public class StaffCapacitorOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        [Header( "Sentinel Ring" )]
        [SerializeField] CurrentCompanions currentCompanions;

        public override Func<int, int> GetPurifyOmenAction( OmenInstance omenInstance )
        {
            // The companion count is checked on every call, so the bonus follows companions at the
            // moment of each purify. For example, with a bonus of 3, a purify of 4 becomes 7 with
            // no companions and stays 4 otherwise.
            return ( purifyAmount ) => {
                if( currentCompanions.ActiveCompanions.Count == 0 ) {
                    omenInstance.ActivateOmenFeedback();
                    return purifyAmount + additionalPurifyAmount;
                }
                else {
                    return purifyAmount;
                }
            };
        }

        public override string OmenConvertedDescription()
        {
            return GetOmenRawLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + GetIncreasePurifyReceivedByEnemiesLocalizedString( additionalPurifyAmount ).LowercaseFirst();
        }
    }
}
