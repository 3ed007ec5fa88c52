/*
 * Artisan Staff combines its base's extra-die draw with a starting effect given to companions.
 * Initialize adds the effect to the misc handler's list and appends it to each runtime companion's
 * added starting effects. It then re-initializes every active companion's effects so the new
 * effect reaches companions already in play. OmenRemoved runs the base removal and then takes the
 * effect out of the handler list.
 */
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;
using GalreNia.Events;
using Rewired.Utils.Libraries.TinyJson;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ArtisanStaffOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/ArtisanStaffOmenData")]
    public class ArtisanStaffOmenData : DrawAdditionalDieOmenData
    {
        private const string sentinelsGainEffectID = "SentinelsGainEffect"; 
        [Header("Artisan Staff")]
        [SerializeField]
        private StartingEffect startingEffect;
        public override void Initialize(OmenInstance omenInstance)
        {
            // The base call registers the start-of-battle and extra-die behaviour before the
            // starting effect is spread.
            base.Initialize(omenInstance);
            ReferenceSingleton<AssetsReference>.Instance.MiscOmensHandler.SentinelStartingEffectOmenList.Add(startingEffect);

            List<RuntimeCompanion> runtimeCompanions = ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.RuntimeCompanions;
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                runtimeCompanions[i].StartingEffectsAdded.Add(startingEffect);
            }

            List<GameObject> activeCompanions = ReferenceSingleton<AssetsReference>.Instance.CurrentCompanions.ActiveCompanions;
            for (int i = 0; i < activeCompanions.Count; i++)
            {
                // Active companions were set up before this effect was added, so their effects are
                // initialized again here.
                activeCompanions[i].GetComponent<CompanionInitializer>().InitializeCompanionEffects(false);
            }
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<AssetsReference>.Instance.MiscOmensHandler.SentinelStartingEffectOmenList.Remove(startingEffect);
        }

        public override string OmenConvertedDescription()
        {
            // The sentinels-gain line, filled with the effect name in the infinity format, comes
            // first; the add or subtract die line follows on a new line.
            string ret = localizationManager.GetLocalizedString(sentinelsGainEffectID).Smart(
                localizationManager.GetLocalizedInfinity().Smart(startingEffect.Effect.GetEffectName())) + "\n" +
                GetDrawAdditionalDieDescription(additionalDieAmount);
            return ret;
        }
    }
}
