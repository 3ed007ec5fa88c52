/*
 * Adds ActionValue to the player's outgoing purify while the player has exactly one heart left,
 * and keeps the omen blinking while that holds. Initialize installs a purify modifier and a
 * feedback callback on the shared PurifyOmensHandler, and OmenRemoved takes both out again, so the
 * two calls must come in pairs.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu( fileName = "AzimuthRingOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AzimuthRing Omen Data" )]
    public class AzimuthRingOmenData : OmenData
    {
        [Header( "Azimuth Ring" )]
        [SerializeField] PurifyOmensHandler purifyOmensHandler;
        [SerializeField] PlayerData playerData;
        [SerializeField] ZenithRingOmenData zenithRingOmenData;

        System.Func<int, int> omenAction;

        public override void Initialize( OmenInstance omenInstance )
        {
            // Kept in a field so that OmenRemoved removes this same delegate from the list. For
            // example, with ActionValue 2 and one heart, a purify of 5 becomes 7 and feedback is
            // queued; with more hearts, 5 comes back unchanged.
            omenAction = ( int purifyAmount ) => {
                if( playerData.CurrentPlayerHearts == 1 ) {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    return purifyAmount + ActionValue;
                }
                else {
                    return purifyAmount;
                }
            };

            purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Add( omenAction );

            // This replaces any earlier callback, because the handler holds a single AzimuthRing
            // feedback slot rather than a list.
            purifyOmensHandler.AzimuthRingFeedbackAction = () => {
                if( playerData.CurrentPlayerHearts == 1 ) {
                    omenInstance.PlayBlinkingFeedback();
                }
                else {
                    omenInstance.StopBlinkingFeedback();
                }
            };
        }

        public override void OmenRemoved()
        {
            purifyOmensHandler.OnPlayerDealPurifyStartModifierOmenActions.Remove( omenAction );
            purifyOmensHandler.AzimuthRingFeedbackAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The bonus wording is borrowed from the Zenith Ring data and formatted with this
            // omen's ActionValue, after a localized space.
            return GetOmenRawLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + zenithRingOmenData.GetDealAdditionalPurifyLocalizedDescription( ActionValue );
        }
    }
}
