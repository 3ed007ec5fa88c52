/*
 * Gives the start-turn handler a callback that plays feedback, seeds Unity's random generator from
 * map state, and then shuffles the runes panel's virtues. Seeding from the map handler's value
 * makes the shuffle repeat for the same map, player tracker and clearing reward count. The
 * description borrows the start-of-battle wording from a referenced start-of-battle omen asset.
 */
using System;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.Localization;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TwistedScrollOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/TwistedScroll Omen Data")]
    public class TwistedScrollOmenData : OmenData
    {
        [Header("Twisted Scroll")]
        [SerializeField]
        private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField]
        private GameObjectReference runesPanelGameObjectReference;
        [SerializeField]
        private OnStartOfBattleOmenData startOfBattleOmenData;
        [SerializeField]
        private MapHandler mapHandler;

        [NonSerialized]
        private Action omenAction;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            // Resolved once at Initialize, so the runes panel reference must already hold its
            // object by then.
            var runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<BattleActions.RunesPanelInitializer>();
            
            omenAction = () =>
            {
                omenInstance.ActivateOmenFeedback();
                
                // The seed is set right before the shuffle so the shuffle draws from this seeded
                // state.
                RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount());
                runesPanelInitializer.ShuffleVirtues();
            };
            
            // This is a single handler slot, so assigning it replaces any earlier callback.
            // OmenRemoved clears it.
            startBattleStartEndTurnOmensHandler.TwistedScrollOmenAction = omenAction;
        }

        public override void OmenRemoved()
        {
            startBattleStartEndTurnOmensHandler.TwistedScrollOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The referenced asset supplies only the start-of-battle text; its own actions are not
            // used here.
            return startOfBattleOmenData.GetStartOfBattleLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() +
                   base.OmenConvertedDescription();
        }
    }
}
