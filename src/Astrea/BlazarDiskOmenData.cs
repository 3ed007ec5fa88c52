/*
 * Doubles the player's purify on every TriggerAmount-th purify, tracked through the inherited
 * counter. On each purify, the handler's single BlazarDisk slot runs omenAction. ActivateOmen
 * advances the counter, wrapping it to 0 on the trigger, and the new value then decides whether to
 * double the purify or to warn. A warning adds blazarDiskEffect to the player and blinks the omen.
 * The start-of-battle hook repeats the warning when the counter is already one short of
 * triggering. OmenRemoved clears both hooks.
 */
using Febucci.UI.Effects;
using GalreNia.ReferencesSO;
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu( fileName = "BlazarDiskOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/BlazarDisk Omen Data" )]
    public class BlazarDiskOmenData : OmenData
    {
        [Header( "Blazar Disk" )]
        [SerializeField] PurifyOmensHandler purifyOmensHandler;
        [SerializeField] Effect blazarDiskEffect;
        [SerializeField] GameObjectReference playerGameObjectReference;
        [SerializeField] bool resetBetweenBattles;
        [SerializeField, ShowIf( nameof( resetBetweenBattles ) )] StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        System.Func<int, int> omenAction;
        OmenInstance omenInstance;

        public override void Initialize( OmenInstance omenInstance )
        {
            // The start-of-battle hook and the purify action share this, so the warning looks the
            // same in both places.
            System.Action omenAboutToTriggerAction = () => {
                UnitEffects playerUnitEffects = playerGameObjectReference.value.GetComponent<UnitEffects>();
                playerUnitEffects.AddEffect( blazarDiskEffect, EffectsValues.NO_VALUE, true, true, null, true, -1 );
                playerUnitEffects.IsEffectActiveGetEffectInstance( blazarDiskEffect ).PlayBlinkingFeedback();
                omenInstance.PlayBlinkingFeedback();
            };

            startBattleStartEndTurnOmensHandler.BlazarDiskStartOfBattleOmenAction = () => {
                if( OmenAboutToTrigger() ) {
                    omenAboutToTriggerAction.Invoke();
                }
            };

            omenAction = ( int purifyAmount ) => {
                ActivateOmen();
                omenInstance.UpdateOmenCounter();
                // ActivateOmen resets the counter to 0 when it reaches TriggerAmount, so a 0 right
                // after the increment means this purify is the trigger. For example, with
                // TriggerAmount 3 the counter goes 1, 2, then 0, and a third purify of 4 returns
                // 8.
                if( OmenTriggered() ) {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omenInstance.StopBlinkingFeedback();
                    // The warning effect added when the previous purify left the counter one short
                    // is removed once the doubling has happened.
                    playerGameObjectReference.value.GetComponent<UnitEffects>().RemoveEffect( blazarDiskEffect );
                    return purifyAmount * 2;
                }

                // Right after the increment, a counter of TriggerAmount - 1 means the next purify
                // will double.
                if( OmenAboutToTrigger() ) {
                    omenAboutToTriggerAction.Invoke();
                    return purifyAmount;
                }

                return purifyAmount;
            };

            purifyOmensHandler.OnPlayerDealPurifyBlazarDiskOmenAction = omenAction;

            // Only instances whose counter is not kept between battles go on the end-of-battle
            // restart list. The instance is stored so OmenRemoved can remove that same entry.
            if( !KeepOmenCounterBetweenBattles ) {
                startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Add( omenInstance );
                this.omenInstance = omenInstance;
            }
        }

        bool OmenTriggered()
        {
            return counter == 0;
        }

        /// <summary>
        /// Read both after the increment and at battle start; in both places it means one more
        /// purify triggers.
        /// </summary>
        bool OmenAboutToTrigger()
        {
            return counter == TriggerAmount - 1;
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.BlazarDiskStartOfBattleOmenAction = null;
            purifyOmensHandler.OnPlayerDealPurifyBlazarDiskOmenAction = null;
            if( !KeepOmenCounterBetweenBattles ) {
                startBattleStartEndTurnOmensHandler.RestartEndBattleOmens.Remove( omenInstance );
                omenInstance = null;
            }
        }
    }
}
