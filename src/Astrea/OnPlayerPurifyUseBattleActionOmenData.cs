/*
 * Counts the player's purifies on enemies, sentinels or any target, as chosen by
 * playerPurifyOmenType, and runs the inherited OmenLogic on every TriggerAmount-th one. Initialize
 * adds a single action to the matching handler list and OmenRemoved removes it from the same list,
 * so playerPurifyOmenType has to stay the same between the two calls. With resetBetweenBattles
 * set, the instance is also put on the end-of-battle restart list.
 */
using Febucci.UI.Effects;
using GalreNia.ReferencesSO;
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu( fileName = "OnPlayerPurifyUseBattleActionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerPurifyUseBattleActionOmenData" )]
    public class OnPlayerPurifyUseBattleActionOmenData : OmenData
    {
        const string everyPurifyChantTextID = "EveryPurifyChant";
        const string everyPurifyOnEnemyChantTextID = "EveryPurifyEnemyChant";
        const string everyPurifyOnSentinelChantTextID = "EveryPurifySentinelChant";

        [Header( "On Player Purify Use Battle Action" )]
        [SerializeField] PurifyOmensHandler purifyOmensHandler;
        [SerializeField] PlayerPurifyOmenType playerPurifyOmenType;
        [SerializeField] bool resetBetweenBattles;
        [SerializeField, ShowIf( nameof( resetBetweenBattles ) )] StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        System.Action omenAction;
        OmenInstance omenInstance;

        public override void Initialize( OmenInstance omenInstance )
        {
            // Feedback is chosen from the counter before this purify is counted. TriggerAmount - 1
            // means this purify completes the cycle, and TriggerAmount - 2 means the next one
            // will. For example, with TriggerAmount 3, a counter of 1 blinks, and a counter of 2
            // plays the trigger feedback while ActivateOmen wraps it to 0.
            omenAction = () => {
                if( OmenTriggered() ) {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                }
                else if( OmenAboutToTrigger() ) {
                    omenInstance.PlayBlinkingFeedback();
                }
                // This counts the purify and fires OmenLogic when the cycle completes. The display
                // is refreshed afterwards so it shows the new value.
                ActivateOmen();
                omenInstance.UpdateOmenCounter();
            };

            if( playerPurifyOmenType == PlayerPurifyOmenType.ENEMY ) {
                purifyOmensHandler.OnPlayerDealPurifyOnEnemyOmenActions.Add( omenAction );
            }
            else if( playerPurifyOmenType == PlayerPurifyOmenType.SENTINEL ) {
                purifyOmensHandler.OnPlayerDealPurifyOnSentinelsOmenActions.Add( omenAction );
            }
            else if( playerPurifyOmenType == PlayerPurifyOmenType.ANYTARGET ) {
                purifyOmensHandler.OnPlayerDealPurifyOmenActions.Add( omenAction );
            }

            // The instance is only stored in this case, because it is needed only to undo this
            // registration in OmenRemoved.
            if( resetBetweenBattles ) {
                startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Add( omenInstance );
                this.omenInstance = omenInstance;
            }
        }

        bool OmenTriggered()
        {
            return counter == TriggerAmount - 1;
        }

        bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 2;
        }

        public override void OmenRemoved()
        {
            if( playerPurifyOmenType == PlayerPurifyOmenType.ENEMY ) {
                purifyOmensHandler.OnPlayerDealPurifyOnEnemyOmenActions.Remove( omenAction );
            }
            else if( playerPurifyOmenType == PlayerPurifyOmenType.SENTINEL ) {
                purifyOmensHandler.OnPlayerDealPurifyOnSentinelsOmenActions.Remove( omenAction );
            }
            else if( playerPurifyOmenType == PlayerPurifyOmenType.ANYTARGET ) {
                purifyOmensHandler.OnPlayerDealPurifyOmenActions.Remove( omenAction );
            }

            if( resetBetweenBattles ) {
                startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Remove( omenInstance );
                omenInstance = null;
            }
        }

        public override string OmenConvertedDescription()
        {
            // This stays empty if the type matches none of the three cases.
            string purifyText = "";
            if( playerPurifyOmenType == PlayerPurifyOmenType.ENEMY ) {
                purifyText = everyPurifyOnEnemyChantTextID;
            }
            else if( playerPurifyOmenType == PlayerPurifyOmenType.SENTINEL ) {
                purifyText = everyPurifyOnSentinelChantTextID;
            }
            else if( playerPurifyOmenType == PlayerPurifyOmenType.ANYTARGET ) {
                purifyText = everyPurifyChantTextID;
            }

            string omenLogicText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( purifyText );
            string battleActionText = BattleAction.GetActionDescription( ActionValue );
            // The chant line takes TriggerAmount as its Smart format argument, and the battle
            // action text follows a localized space with its first letter lowercased.
            return Smart.Format( omenLogicText, TriggerAmount ) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + battleActionText.LowercaseFirst();
        }
    }
}
