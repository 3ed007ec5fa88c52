/*
 * Defines one companion as a ScriptableObject asset: its ID, character, tier, animation data,
 * optional misc unit data and per-level data, plus runtime-only modded overrides. The name and
 * description are localization keys built from CompanionID. GetLocalizedCompanionName prefers a
 * modded name. GetCompanionLevels prefers modded levels, but only outside daily runs and only when
 * any have been set.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Companion Data", menuName = "Data/Battle/Companions/Companion Data")]
    public class CompanionData : ScriptableObject
    {
        [Header("Data")]
        public string CompanionID;
        public Character Character;
        public CompanionTier CompanionTier;

        [Header("Animation")]
        public AnimationData AnimationData;

        [Header("Units Misc Data")]
        public bool EnableUnitsMiscData;
        [ShowIf("EnableUnitsMiscData")]
        public UnitsMiscData UnitsMiscData;

        [Header("Levels")]
        [HorizontalLine(2, EColor.Black)]
        public CompanionLevel[] CompanionLevels = new CompanionLevel[0];
        /// <summary>
        /// These three fields are NonSerialized, so they are not saved into the asset; they start
        /// empty and are filled at runtime, which is what the modded checks below test.
        /// </summary>
        [System.NonSerialized] public string CompanionNameModded = "";
        [System.NonSerialized] public string CompanionDescriptionModded = "";
        [System.NonSerialized] public CompanionLevel[] CompanionLevelsModded = new CompanionLevel[0];

        [Header("Compendium Item State")]
        [SerializeField] private CompendiumItemState compendiumItemState;

        [HideInInspector] public bool MissingSomething;

        /// <summary>
        /// Localization key rather than display text: an ID of "abc" gives the key "abc_N"; the
        /// description key below uses the "_D" suffix the same way.
        /// </summary>
        public string CompanionName => CompanionID + "_N";
        public string GetLocalizedCompanionName()
        {
            // Any non-empty modded name wins over the localized lookup.
            if (CompanionNameModded != "")
            {
                return CompanionNameModded;
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CompanionName);
        }

        public string CompanionDescription => CompanionID + "_D";

        public CompanionLevel[] GetCompanionLevels()
        {
            if (IsModdedCompanion())
            {
                return CompanionLevelsModded;
            }

            return CompanionLevels;
        }

        public CompendiumItemState CompendiumItemState => compendiumItemState;

        public void SetCompendiumItemState(CompendiumItemState compendiumItemState)
        {
            this.compendiumItemState = compendiumItemState;
        }

        /// <summary>
        /// True only when the current run is not a daily run and at least one modded level exists,
        /// so daily runs always use the authored CompanionLevels.
        /// </summary>
        public bool IsModdedCompanion()
        {
            if (!ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
            {
                if (CompanionLevelsModded.Length > 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
