/*
 * Holds one ordered track of difficulty levels, either the anomaly track or the Astrea track
 * depending on the anomalyLevel flag, and reports what the player's current level on that track
 * switches on. Each DifficultyLevelData entry is one level index, and its enum selects which rule
 * that entry adds. Most queries walk the array from index 0 and stop after the current level read
 * from playerData, so rules stack: at level 3, entries 0 to 3 all apply. A few queries look only
 * at the entry exactly at the current level. The description and unlock-count methods build
 * localized text from the same entries.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DifficultyLevel", menuName = "Data/DifficultyLevels/DifficultyLevel")]
    public class DifficultyLevel : ScriptableObject
    {
        /// <summary>
        /// Localization key whose format string receives the reached level and the total as
        /// arguments 0 and 1 in GetUnlockedAmountLocalized.
        /// </summary>
        private const string unlockedAmountID = "UnlockedAmount";
        [Header("Difficulty Level Datas")]
        [SerializeField] private DifficultyLevelData[] difficultyLevelDatas;
        [Header("Anomaly Level")]
        [SerializeField] private bool anomalyLevel;
        /// <summary>
        /// ShowIf only hides these fields in the inspector. The methods below read mapHandler and
        /// the other fields on either track, so an Astrea asset whose entries reach those code
        /// paths still needs them assigned.
        /// </summary>
        [SerializeField][ShowIf("anomalyLevel")] private MapHandler mapHandler;
        [SerializeField][ShowIf("anomalyLevel")] private OmenLogic targetsReceiveCorruptionOmenLogic;
        /// <summary>
        /// Amount passed to the omen by ActivateTargetsReceivesCorruptionDifficultyLevel, and also
        /// inserted as placeholder 1 into that entry's description.
        /// </summary>
        [SerializeField][ShowIf("anomalyLevel")] private int targetsReceiveCorruptionAmount;
        /// <summary>
        /// Battle turn count from which IsTargetsReceivesCorruptionDifficultyLevelActive can return
        /// true. It is compared with &gt;=, so a value of 3 applies from turn 3 onward.
        /// </summary>
        [SerializeField][ShowIf("anomalyLevel")] private int turnsToStartActivatingReceiveCorruptionAmount;
        [SerializeField][ShowIf("anomalyLevel")] private PlayerRunData playerRunData;
        [SerializeField][ShowIf("anomalyLevel")] private OnStartOfBattleOmenData onStartOfBattleOmenData;
        [Header("Assets")]
        [SerializeField] private PlayerData playerData;
        [Header("Sprites")]
        [SerializeField] private Sprite nonHiddenLevelSprite;
        [SerializeField] private Sprite hiddenLevelSprite;
        [SerializeField] private Sprite defeatedLevelSprite;
        [Header("Astrea Level")]
        [SerializeField][HideIf("anomalyLevel")] private AreaEnum normalArea4AreaEnum;

        /// <summary>
        /// Picks the info-text key by track, so one asset type serves both the anomaly and the
        /// Astrea descriptions.
        /// </summary>
        private string difficultyLevelInfoDescriptionID => anomalyLevel ? "AnomalyLevelInfoDescription" : "AstreaLevelInfoDescription";
        public string GetDifficultyLevelInfoDescription()
        {
            return GetLocalizedString(difficultyLevelInfoDescriptionID);
        }

        public DifficultyLevelData[] DifficultyLevelDatas => difficultyLevelDatas;
        /// <summary>
        /// Highest index excluding the final entry. With 12 entries (indices 0 to 11) this gives
        /// 10. With fewer than two entries the result goes negative.
        /// </summary>
        public int MaxNonHiddenLevel
        {
            get
            {
                return difficultyLevelDatas.Length - 2;
            }
        }
        public bool AnomalyLevel => anomalyLevel;
        public Sprite NonHiddenLevelSprite => nonHiddenLevelSprite;
        public Sprite HiddenLevelSprite => hiddenLevelSprite;
        public Sprite DefeatedLevelSprite => defeatedLevelSprite;

        /// <summary>
        /// Sums the whole-percent values of each active INCREASEMAXCORRUPTION entry whose enemy
        /// filter matches the current battle, and returns the total as a fraction. For example,
        /// active entries worth 10 and 15 give 25, which is returned as 0.25. An entry whose type
        /// is none of the three checked values adds nothing.
        /// </summary>
        public float GetDifficultyLevelIncreaseMaxCorruptionPercentage()
        {
            int increaseMaxCorruptionPercentage = 0;
            for(int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                if (difficultyLevelData.IsIncreaseMaxCorruptionPercentage)
                {
                    bool applyIncrease = false;
                    if(difficultyLevelData.IncreaseMaxCorruptionTypeEnum == IncreaseMaxCorruptionTypeEnum.EVERYENEMY)
                    {
                        applyIncrease = true;
                    }
                    else if(difficultyLevelData.IncreaseMaxCorruptionTypeEnum == IncreaseMaxCorruptionTypeEnum.NONBOSSES)
                    {
                        // NONBOSSES entries count only when mapHandler reports a non-boss battle.
                        // BOSSES below is the mirror case.
                        if (!mapHandler.BossBattle)
                        {
                            applyIncrease = true;
                        }
                    }
                    else if(difficultyLevelData.IncreaseMaxCorruptionTypeEnum == IncreaseMaxCorruptionTypeEnum.BOSSES)
                    {
                        if (mapHandler.BossBattle)
                        {
                            applyIncrease = true;
                        }
                    }

                    if (applyIncrease)
                    {
                        // Per-area values are looked up by the map's current area index. See
                        // GetIncreaseMaxCorruptionPercentagePerArea for how indices past 1 are
                        // handled.
                        if(difficultyLevelData.IncreaseMaxCorruptionPercentageCustomPerArea)
                        {
                            increaseMaxCorruptionPercentage += difficultyLevelData.GetIncreaseMaxCorruptionPercentagePerArea(mapHandler.CurrentAreaIndex);
                        }
                        else
                        {
                            increaseMaxCorruptionPercentage += difficultyLevelData.IncreaseMaxCorruptionPercentage;
                        }
                    }
                }
            }

            // The cast comes before the division, so 25 becomes 0.25 rather than integer 0.
            return ((float)increaseMaxCorruptionPercentage) / 100f;
        }

        /// <summary>
        /// Builds the starting effects for one enemy from each active STARTINGEFFECT entry. Entries
        /// flagged StartOfBattle are included only when startOfBattle is true, while the rest are
        /// included on both kinds of call. corruptedAnimalData is read only for variable amounts on
        /// nodes that are neither normal battles, events nor hard battles.
        /// </summary>
        public List<StartingEffect> GetDifficultyLevelStartingEffects(CorruptedAnimalData corruptedAnimalData, bool startOfBattle)
        {
            List<StartingEffect> startingEffects = new List<StartingEffect>();
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                if (difficultyLevelData.IsStartingEffect)
                {
                    if(startOfBattle || !difficultyLevelData.StartOfBattle)
                    {
                        int startingEffectAmount = 0;
                        if(difficultyLevelData.VariableAmount)
                        {
                            // Node type takes priority over the enemy. On normal battle and event
                            // nodes, every enemy, boss or not, gets the normal amount.
                            if(mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLENORMAL || mapHandler.CurrentNodeData.NodeEnum == NodeEnum.EVENT)
                            {
                                startingEffectAmount = difficultyLevelData.NormalEnemyEffectAmount;
                            }
                            else if(mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEHARD)
                            {
                                startingEffectAmount = difficultyLevelData.HardEnemyEffectAmount;
                            }
                            else if(corruptedAnimalData.CorruptionSource)
                            {
                                startingEffectAmount = difficultyLevelData.BossEffectAmount;
                            }
                            else if(corruptedAnimalData.Minion)
                            {
                                startingEffectAmount = difficultyLevelData.MinionEffectAmount;
                            }
                            else
                            {
                                startingEffectAmount = difficultyLevelData.MinionEffectAmount;
                            }
                        }
                        else
                        {
                            startingEffectAmount = difficultyLevelData.EffectAmount;
                        }

                        startingEffects.Add(new StartingEffect(difficultyLevelData.Effect, startingEffectAmount));
                    }
                }
            }

            return startingEffects;
        }
        /// <summary>
        /// Returns the effects of active starting-effect entries that are described by effect
        /// rather than by tag. GetDifficultyLevelTagsForTags returns the tag-described entries, so
        /// an entry lands in at most one of the two lists.
        /// </summary>
        public List<Effect> GetDifficultyLevelEffectsForTags()
        {
            List<Effect> startingEffects = new List<Effect>();
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].IsStartingEffect && !difficultyLevelDatas[i].UseTagForDescription)
                {
                    startingEffects.Add(difficultyLevelDatas[i].Effect);
                }
            }

            return startingEffects;
        }
        /// <summary>
        /// Includes any active entry with UseTagForDescription set, whatever its kind, so
        /// tag-described every-X-turns entries appear here too.
        /// </summary>
        public List<Tag> GetDifficultyLevelTagsForTags()
        {
            List<Tag> effectTags = new List<Tag>();
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].UseTagForDescription)
                {
                    effectTags.Add(difficultyLevelDatas[i].Tag);
                }
            }

            return effectTags;
        }

        /// <summary>
        /// Looks only at the entry exactly at the current level, not the stacked ones below it.
        /// Returns null when that entry is not a starting effect or the level lies outside the
        /// array.
        /// </summary>
        public Effect GetCurrentDifficultyLevelEffect()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsCurrentDifficultyLevel(i, anomalyLevel) && difficultyLevelDatas[i].IsStartingEffect)
                {
                    return difficultyLevelDatas[i].Effect;
                }
            }

            return null;
        }

        /// <summary>
        /// Counts active MODIFYENEMIES entries rather than locating one. For example, entries at
        /// indices 2 and 5 with current level 6 give 2.
        /// </summary>
        public int GetDifficultyLevelModifyEnemiesHighestIndex()
        {
            int modifyEnemiesHighestIndex = 0;
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].IsModifyEnemies)
                {
                    modifyEnemiesHighestIndex++;
                }
            }

            return modifyEnemiesHighestIndex;
        }
        /// <summary>
        /// Returns true as soon as any active entry is BROKENSHRINES. The double-boss and
        /// heart-recovery checks use the same early-return shape.
        /// </summary>
        public bool IsBrokenShrinesDifficultyLevelActive()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].IsBrokenShrines)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Needs both an active TARGETSRECEIVECORRUPTION entry and the current battle's turn
        /// counter at or past the configured start turn. It reads playerRunData.CurrentBattle, so
        /// it depends on a current battle being present.
        /// </summary>
        public bool IsTargetsReceivesCorruptionDifficultyLevelActive()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].IsTargetsReceivesCorruption && playerRunData.CurrentBattle.BattleTurnCounter >= turnsToStartActivatingReceiveCorruptionAmount)
                {
                    return true;
                }
            }

            return false;
        }
        public void ActivateTargetsReceivesCorruptionDifficultyLevel()
        {
            // Fires the configured omen with the configured amount and no source or target
            // arguments. It does not check whether the entry is active;
            // IsTargetsReceivesCorruptionDifficultyLevelActive makes that check.
            targetsReceiveCorruptionOmenLogic.ActivateOmen(null, targetsReceiveCorruptionAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
        }
        public bool IsDoubleBossDifficultyLevelActive()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].IsDoubleBoss)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Overwrites only the last slot of an area order built by the caller, so the array must be
        /// non-empty. Calling this also raises the matching setup event when a multi-oracle entry
        /// is active.
        /// </summary>
        public void InitializeAstreasHeartLevelAreaOrder(AreaEnum[] areaOrder)
        {
            areaOrder[areaOrder.Length - 1] = GetAstreasHeartAreaEnum();
        }
        private AreaEnum GetAstreasHeartAreaEnum()
        {
            // Walks downward and skips entries above the current level, so the highest active
            // oracle entry decides the area. For example, with two-oracle at index 4 and
            // six-oracle at index 8, level 9 picks index 8 and level 6 picks index 4.
            for (int i = difficultyLevelDatas.Length -1; i >= 0; i--)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { continue; }

                if (difficultyLevelDatas[i].IsFightSixCorruptedOracles)
                {
                    // The setup event is raised on every call that finds such an entry, before its
                    // area is returned.
                    difficultyLevelDatas[i].OnSetupMapFightMoreThanOneCorruptedOracleEvent.Raise();
                    return difficultyLevelDatas[i].FightMoreThanOneCorruptedOracleAreaEnum;
                }
                else if (difficultyLevelDatas[i].IsFightTwoCorruptedOracles)
                {
                    difficultyLevelDatas[i].OnSetupMapFightMoreThanOneCorruptedOracleEvent.Raise();
                    return difficultyLevelDatas[i].FightMoreThanOneCorruptedOracleAreaEnum;
                }
            }

            return normalArea4AreaEnum;
        }

        public bool IsDontRecoverHeartsDifficultyLevelActive()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                if (difficultyLevelDatas[i].IsDontRecoverHearts)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the level from playerData on each call, so results follow the current character's
        /// level at call time. A negative level makes index 0 already higher, which leaves every
        /// stacked query empty.
        /// </summary>
        private bool IsIndexHigherThanDifficultyLevel(int i, bool anomalyLevel)
        {
            return i > (anomalyLevel ? playerData.CurrentCharacterCurrentAnomalyLevel : playerData.CurrentCharacterCurrentAstreaLevel);
        }
        /// <summary>
        /// Exact-match counterpart, used by the Current queries.
        /// </summary>
        private bool IsCurrentDifficultyLevel(int i, bool anomalyLevel)
        {
            return i == (anomalyLevel ? playerData.CurrentCharacterCurrentAnomalyLevel : playerData.CurrentCharacterCurrentAstreaLevel);
        }

        /// <summary>
        /// Initializes the turn omen of each active EVERYXTURNSEFFECT entry. Nothing is initialized
        /// on Astrea's Heart.
        /// </summary>
        public void InitializeDifficultyLevelEveryXTurnsEffect()
        {
            if(mapHandler.IsOnAstreasHeart) { return; }

            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                if (difficultyLevelData.IsEveryXTurnsEffect)
                {
                    difficultyLevelData.EveryXTurnsOmenData.Initialize(null);
                }
            }
        }
        /// <summary>
        /// Only entries whose omen action is a DefaultEffectAction contribute an effect. Other
        /// action types and tag-described entries are left out.
        /// </summary>
        public List<Effect> GetDifficultyLevelEveryXTurnsEffects()
        {
            List<Effect> effects = new List<Effect>();
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                if (difficultyLevelData.IsEveryXTurnsEffect && !difficultyLevelDatas[i].UseTagForDescription)
                {
                    BattleAction battleAction = difficultyLevelData.EveryXTurnsOmenData.BattleAction;
                    if(battleAction is DefaultEffectAction)
                    {
                        DefaultEffectAction defaultEffectAction = battleAction as DefaultEffectAction;
                        effects.Add(defaultEffectAction.Effect);
                    }
                }
            }

            return effects;
        }
        /// <summary>
        /// Same exact-level lookup as GetCurrentDifficultyLevelEffect, but it goes through the turn
        /// omen's DefaultEffectAction. Returns null when that entry does not have that shape.
        /// </summary>
        public Effect GetCurrentDifficultyLevelEveryXTurnsEffect()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsCurrentDifficultyLevel(i, anomalyLevel))
                {
                    DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                    if (difficultyLevelData.IsEveryXTurnsEffect)
                    {
                        BattleAction battleAction = difficultyLevelData.EveryXTurnsOmenData.BattleAction;
                        if (battleAction is DefaultEffectAction)
                        {
                            return (battleAction as DefaultEffectAction).Effect;
                        }
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// Counterpart of InitializeDifficultyLevelEveryXTurnsEffect that calls OmenRemoved on each
        /// active turn omen. It has no Astrea's Heart check.
        /// </summary>
        public void UnsubscribeDifficultyLevelEveryXTurnsEffect()
        {
            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                if (difficultyLevelData.IsEveryXTurnsEffect)
                {
                    difficultyLevelData.EveryXTurnsOmenData.OmenRemoved();
                }
            }
        }

        /// <summary>
        /// Turns each active EVERYXACTIONS entry into a player starting effect whose amount is the
        /// trigger count. For example, a trigger of 4 yields the corrupt-action effect with amount
        /// 4. Returns an empty list on Astrea's Heart.
        /// </summary>
        public List<StartingEffect> GetDifficultyLevelPlayerStartingEffects()
        {
            List<StartingEffect> startingEffects = new List<StartingEffect>();

            if(mapHandler.IsOnAstreasHeart) { return startingEffects; }

            for (int i = 0; i < difficultyLevelDatas.Length; i++)
            {
                if (IsIndexHigherThanDifficultyLevel(i, anomalyLevel)) { break; }

                DifficultyLevelData difficultyLevelData = difficultyLevelDatas[i];
                if (difficultyLevelData.IsEveryXActions)
                {
                    int startingEffectAmount = difficultyLevelData.EveryXActionsTrigger;
                    startingEffects.Add(new StartingEffect(difficultyLevelData.EveryXActionsCorruptActionEffect, startingEffectAmount));
                }
            }

            return startingEffects;
        }

        /// <summary>
        /// Describes the entry at index directly, without checking it against the current level, so
        /// it also describes levels not yet reached. An index outside the array throws. The text
        /// format depends on the entry kind, and kinds not handled below use their key unformatted.
        /// </summary>
        public string GetLocalizedDifficultyLevelDescription(int index)
        {
            DifficultyLevelData difficultyLevelData = difficultyLevelDatas[index];
            string localizationID = difficultyLevelData.DifficultyLevelDescriptionID;
            if (difficultyLevelData.IsStartingEffect)
            {
                if(difficultyLevelData.StartOfBattle)
                {
                    // Start-of-battle effects are described as the omen's start-of-battle phrase,
                    // a localized space, and the action's description for EffectAmount with its
                    // first letter lowercased.
                    return onStartOfBattleOmenData.GetStartOfBattleLocalizedDescription() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()
                    + difficultyLevelData.StartOfBattleBattleActionForDescription.GetActionDescription(difficultyLevelData.EffectAmount).LowercaseFirst();
                }

                // Other starting effects fill placeholder 0 of the entry's string with the effect
                // name.
                return Smart.Format(GetLocalizedString(localizationID), difficultyLevelData.Effect.GetEffectName());
            }
            else if (difficultyLevelData.IsTargetsReceivesCorruption)
            {
                // Placeholder 0 is the start turn and placeholder 1 is the corruption amount.
                return Smart.Format(GetLocalizedString(localizationID), turnsToStartActivatingReceiveCorruptionAmount, targetsReceiveCorruptionAmount);
            }
            else if (difficultyLevelData.IsEveryXTurnsEffect)
            {
                return difficultyLevelData.EveryXTurnsOmenData.OmenConvertedDescription();               
            }
            else if (difficultyLevelData.IsEveryXActions)
            {
                // The base string gets the action description, with its first letter raised and
                // last character dropped, as argument 0 and the trigger count as argument 1. A
                // space and a fixed suffix string are then appended.
                string difficultyLevelClamped = GetLocalizedString("AnomalyLevelXEveryXActionsBase");

                int everyXActionsCorruptAmount = difficultyLevelData.EveryXActionsCorruptActionEffect.CorruptAmount;
                BattleAction everyXActionsBattleAction = difficultyLevelData.EveryXActionsCorruptActionEffect.CorruptAction;
                string everyXActionsActionDescription = everyXActionsBattleAction.GetActionDescription(everyXActionsCorruptAmount);
                return Smart.Format(difficultyLevelClamped, everyXActionsActionDescription.UppercaseFirst().RemoveLast(), difficultyLevelData.EveryXActionsTrigger) +
                    ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ReceiveCorruptionAnomalyLevelNonModified");
            }

            return GetLocalizedString(localizationID);
        }
        private string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }

        /// <summary>
        /// Formats the reached level over a total. The reached value is the unlocked level plus
        /// additionalUnlockedAmount. The total is the last index when the reached value equals it,
        /// and otherwise the index below it. With 12 entries, unlocked 10 plus 1 gives 11 over 11,
        /// while unlocked 5 plus 1 gives 6 over 10.
        /// </summary>
        public string GetUnlockedAmountLocalized(int additionalUnlockedAmount = 0)
        {
            CharacterProgression characterProgression = playerData.CurrentCharacterProgression;
            int difficultyLevelAmount = -1;
            int unlockedAmount = -1;
            if (anomalyLevel)
            {
                difficultyLevelAmount = characterProgression.UnlockedAnomalyLevel + additionalUnlockedAmount;
                if (difficultyLevelAmount == difficultyLevelDatas.Length - 1)
                {
                    unlockedAmount = difficultyLevelDatas.Length - 1;
                }
                else
                {
                    unlockedAmount = difficultyLevelDatas.Length - 2;
                }
            }
            else
            {
                difficultyLevelAmount = characterProgression.UnlockedAstreaLevel + additionalUnlockedAmount;
                if (difficultyLevelAmount == difficultyLevelDatas.Length - 1)
                {
                    unlockedAmount = difficultyLevelDatas.Length - 1;
                }
                else
                {
                    unlockedAmount = difficultyLevelDatas.Length - 2;
                }
            }

            return Smart.Format(GetLocalizedString(unlockedAmountID), difficultyLevelAmount, unlockedAmount);
        }

        /// <summary>
        /// Shows the count the next unlock would reach. From an unlocked value of -1 it adds 2,
        /// giving 1; otherwise it adds 1, so 4 shows as 5.
        /// </summary>
        public string GetUnlockedAmountLocalizedUnlockable()
        {
            CharacterProgression characterProgression = playerData.CurrentCharacterProgression;
            if (anomalyLevel)
            {
                if(characterProgression.UnlockedAnomalyLevel == -1)
                {
                    return GetUnlockedAmountLocalized(2);
                }
                else
                {
                    return GetUnlockedAmountLocalized(1);
                }
            }
            else
            {
                if (characterProgression.UnlockedAstreaLevel == -1)
                {
                    return GetUnlockedAmountLocalized(2);
                }
                else
                {
                    return GetUnlockedAmountLocalized(1);
                }
            }
        }

        /// <summary>
        /// Holds one level's rule. DifficultyLevelEnum selects the kind, each Is property compares
        /// against one enum value, and only the fields for that kind are read. The ShowIf strings
        /// name members of this class, so renaming those members changes what the inspector shows.
        /// AllowNesting lets those attributes work inside this nested serializable class.
        /// </summary>
        [System.Serializable]
        public class DifficultyLevelData
        {
            [SerializeField] private string difficultyLevelDescriptionID;
            public DifficultyLevelEnum DifficultyLevelEnum;
            /// <summary>
            /// When set, the entry is returned only by GetDifficultyLevelStartingEffects calls with
            /// startOfBattle true, and it is described through
            /// startOfBattleBattleActionForDescription.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("IsStartingEffect")] private bool startOfBattle;
            [SerializeField][AllowNesting][ShowIf("IsStartingEffect")] private BattleAction startOfBattleBattleActionForDescription;
            [SerializeField][AllowNesting][ShowIf("ShowEffect")] private Effect effect;
            /// <summary>
            /// Fixed amount used when variableAmount is off. The start-of-battle description reads
            /// it in both cases.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("IsStartingEffectAndNotVariableAmount")] private int effectAmount;
            /// <summary>
            /// Switches to the four node- and enemy-dependent amounts below. See
            /// GetDifficultyLevelStartingEffects for how one is chosen.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("IsStartingEffect")] private bool variableAmount;
            [SerializeField][AllowNesting][ShowIf("IsStartingEffectAndVariableAmount")] private int normalEnemyEffectAmount;
            [SerializeField][AllowNesting][ShowIf("IsStartingEffectAndVariableAmount")] private int hardEnemyEffectAmount;
            [SerializeField][AllowNesting][ShowIf("IsStartingEffectAndVariableAmount")] private int bossEffectAmount;
            [SerializeField][AllowNesting][ShowIf("IsStartingEffectAndVariableAmount")] private int minionEffectAmount;
            /// <summary>
            /// Routes the entry to the tag list instead of the effect lists in the ForTags and
            /// every-X-turns queries.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("ShowEffect")] private bool useTagForDescription;
            [SerializeField][AllowNesting][ShowIf("useTagForDescription")] private Tag tag;

            /// <summary>
            /// Whole percent, summed across entries and divided by 100 by the outer class.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("showSingleIncreaseMaxCorruptionPercentage")] private int increaseMaxCorruptionPercentage;
            [SerializeField][AllowNesting][ShowIf("IsIncreaseMaxCorruptionPercentage")] private IncreaseMaxCorruptionTypeEnum increaseMaxCorruptionTypeEnum;
            [SerializeField][AllowNesting][ShowIf("IsIncreaseMaxCorruptionPercentage")] private bool increaseMaxCorruptionPercentageCustomPerArea;
            /// <summary>
            /// Three per-area values, picked by GetIncreaseMaxCorruptionPercentagePerArea.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("increaseMaxCorruptionPercentageCustomPerArea")] private int increaseMaxCorruptionPercentageHighReef;
            [SerializeField][AllowNesting][ShowIf("increaseMaxCorruptionPercentageCustomPerArea")] private int increaseMaxCorruptionPercentageAstropolisRuins;
            [SerializeField][AllowNesting][ShowIf("increaseMaxCorruptionPercentageCustomPerArea")] private int increaseMaxCorruptionPercentageGroundZero;
            [SerializeField][AllowNesting][ShowIf("isFightMoreThanOneCorruptedOracle")] private AreaEnum fightMoreThanOneCorruptedOracleAreaEnum;
            /// <summary>
            /// Raised each time GetAstreasHeartAreaEnum picks this entry.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("isFightMoreThanOneCorruptedOracle")] private VoidEvent OnSetupMapFightMoreThanOneCorruptedOracle;

            [SerializeField][AllowNesting][ShowIf("IsEveryXTurnsEffect")] private OnStartOfTurnOmenData everyXTurnsOmenData;

            /// <summary>
            /// Trigger count, used both as the player starting effect's amount and as argument 1 of
            /// the description.
            /// </summary>
            [SerializeField][AllowNesting][ShowIf("IsEveryXActions")] private int everyXActionsTrigger;
            [SerializeField][AllowNesting][ShowIf("IsEveryXActions")] private EveryXActionsCorruptActionEffect everyXActionsCorruptActionEffect;

            public string DifficultyLevelDescriptionID => difficultyLevelDescriptionID;
            public bool IsStartingEffect
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.STARTINGEFFECT;
                }
            }
            public BattleAction StartOfBattleBattleActionForDescription => startOfBattleBattleActionForDescription;
            public bool StartOfBattle => startOfBattle;
            /// <summary>
            /// Inspector condition: every-X-turns entries also expose the effect and tag fields.
            /// </summary>
            private bool ShowEffect => IsStartingEffect || IsEveryXTurnsEffect;
            public Effect Effect => effect;
            private bool IsStartingEffectAndNotVariableAmount => IsStartingEffect && !variableAmount;
            public int EffectAmount => effectAmount;
            public bool VariableAmount => variableAmount;
            private bool IsStartingEffectAndVariableAmount => IsStartingEffect && variableAmount;
            public int NormalEnemyEffectAmount => normalEnemyEffectAmount;
            public int HardEnemyEffectAmount => hardEnemyEffectAmount;
            public int BossEffectAmount => bossEffectAmount;
            public int MinionEffectAmount => minionEffectAmount;
            public bool UseTagForDescription => useTagForDescription;
            public Tag Tag => tag;
            public bool IsIncreaseMaxCorruptionPercentage
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.INCREASEMAXCORRUPTION;
                }
            }
            public int IncreaseMaxCorruptionPercentage => increaseMaxCorruptionPercentage;
            private bool showSingleIncreaseMaxCorruptionPercentage
            {
                get
                {
                    return !increaseMaxCorruptionPercentageCustomPerArea && IsIncreaseMaxCorruptionPercentage;
                }
            }
            public IncreaseMaxCorruptionTypeEnum IncreaseMaxCorruptionTypeEnum => increaseMaxCorruptionTypeEnum;
            public bool IncreaseMaxCorruptionPercentageCustomPerArea => increaseMaxCorruptionPercentageCustomPerArea;
            /// <summary>
            /// Area indices 0 and 1 map to the first two values. Any other index, including a
            /// negative one, gets the third.
            /// </summary>
            public int GetIncreaseMaxCorruptionPercentagePerArea(int areaIndex)
            {
                if(areaIndex == 0)
                {
                    return increaseMaxCorruptionPercentageHighReef;
                }
                else if(areaIndex == 1)
                {
                    return increaseMaxCorruptionPercentageAstropolisRuins;
                }
                else
                {
                    return increaseMaxCorruptionPercentageGroundZero;
                }
            }

            public bool IsModifyEnemies
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.MODIFYENEMIES;
                }
            }
            public bool IsBrokenShrines
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.BROKENSHRINES;
                }
            }
            public bool IsTargetsReceivesCorruption
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.TARGETSRECEIVECORRUPTION;
                }
            }

            /// <summary>
            /// Shared inspector condition for the area and event fields of both oracle-fight kinds.
            /// </summary>
            private bool isFightMoreThanOneCorruptedOracle => IsFightTwoCorruptedOracles || IsFightSixCorruptedOracles;
            public bool IsFightTwoCorruptedOracles
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.FIGHTTWOCORRUPTEDORACLES;
                }
            }
            public bool IsFightSixCorruptedOracles
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.FIGHTSIXCORRUPTEDORACLES;
                }
            }
            public AreaEnum FightMoreThanOneCorruptedOracleAreaEnum => fightMoreThanOneCorruptedOracleAreaEnum;
            public VoidEvent OnSetupMapFightMoreThanOneCorruptedOracleEvent => OnSetupMapFightMoreThanOneCorruptedOracle;

            public bool IsDontRecoverHearts
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.DONTRECOVERHEARTS;
                }
            }

            public bool IsEveryXTurnsEffect
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.EVERYXTURNSEFFECT;
                }
            }
            public OnStartOfTurnOmenData EveryXTurnsOmenData => everyXTurnsOmenData;

            public bool IsEveryXActions
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.EVERYXACTIONS;
                }
            }
            public int EveryXActionsTrigger => everyXActionsTrigger;
            public EveryXActionsCorruptActionEffect EveryXActionsCorruptActionEffect => everyXActionsCorruptActionEffect;

            public bool IsDoubleBoss
            {
                get
                {
                    return DifficultyLevelEnum == DifficultyLevelEnum.DOUBLEBOSS;
                }
            }
        }
    }
}
