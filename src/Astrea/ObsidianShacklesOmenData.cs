/*
 * Extends its base class's enemy purify bonus with a penalty: purify the player deals on any
 * target that is not an enemy is reduced by fewerPurifyAmount. Its own on-target modifier is
 * registered before the base setup and removed before the base teardown.
 */
using NaughtyAttributes;
using System;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu( fileName = "ObsidianShacklesOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ObsidianShackles Omen Data" )]
    public class ObsidianShacklesOmenData : IncreasePurifyReceivedByEnemiesOmenData
    {
        [Header( "Obsidian Shackles" )]
        [SerializeField] int fewerPurifyAmount;

        Func<int, GameObject, int> omenAdditionalPurifyAction;

        public override void Initialize( OmenInstance omenInstance )
        {
            // For example, with fewerPurifyAmount 2, a purify of 5 on an enemy stays 5 and on any
            // other target becomes 3. This method applies no lower bound to the result.
            omenAdditionalPurifyAction = ( int purifyAmount, GameObject target ) => {
                if( ReferenceSingleton<BattleHandler>.Instance.IsTargetEnemy( target ) ) {
                    return purifyAmount;
                }
                else {
                    return purifyAmount - fewerPurifyAmount;
                }
            };

            purifyOmensHandler.OnPlayerDealPurifyOnTargetModifierOmenActions.Add( omenAdditionalPurifyAction );
            base.Initialize( omenInstance );
        }

        public override void OmenRemoved()
        {
            purifyOmensHandler.OnPlayerDealPurifyOnTargetModifierOmenActions.Remove( omenAdditionalPurifyAction );
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // The base description is used as a Smart format string that receives
            // fewerPurifyAmount, and it is placed on a new line under the enemy bonus text.
            return GetIncreasePurifyReceivedByEnemiesLocalizedString() + "\n" + Smart.Format( base.OmenConvertedDescription(), fewerPurifyAmount );
        }
    }
}
