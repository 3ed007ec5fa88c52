/*
 * Looks up and assembles battle text from a Unity Localization string table held by a single
 * scene-persistent object. Start subscribes to locale and table-change callbacks, and each
 * TableChanged callback stores the newest table, which the getters read through
 * GetLocalizedString. Simple getters return one entry by key. Formatted getters fill a template's
 * positional placeholders with Smart.Format, nesting other entries, effect names and numbers. They
 * also replace placeholder amounts with the localized X and edit strings per language where a
 * template needs it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Tables;
using UnityEngine.Localization.Settings;
using GalreNia.Events;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    public class LocalizationManager : ReferenceSingleton<LocalizationManager>
    {
        /// <summary>
        /// Keys into the battle string table; the getters below pass one of these, or an inline
        /// key, to GetLocalizedString.
        /// </summary>
        const string clickID = "Click";
        const string xID = "X";
        const string yID = "Y";
        const string spaceID = "Space";
        const string colonID = "Colon";
        const string dotAtTheEndFormatID = "DotAtTheEndFormat";
        const string diceTypeCharacterOwnerFormattID = "DiceTypeCharacterOwnerFormatt";
        const string neutralID = "Neutral";
        const string decreaseEffectID = "DecreaseEffect";
        const string decreaseYourEffectID = "DecreaseYourEffect";
        const string thenDecreaseEffectID = "ThenDecreaseEffect";
        const string thenDecreaseYourEffectID = "ThenDecreaseYourEffect";
        const string thenDecreaseThatSentinelEffectID = "ThenDecreaseThatSentinelEffect";
        const string thenDecreaseThatEnemyEffectID = "ThenDecreaseThatEnemyEffect";
        const string thenIncreaseEffectID = "ThenIncreaseEffect";
        const string loseAllEffectID = "LoseAllEffect";
        const string thenLoseAllEffectID = "ThenLoseAllEffect";
        const string thenEnemyLoseAllEffectID = "ThenEnemyLoseAllEffect";
        const string effectOwnerReceiveEffectID = "EffectOwnerReceiveEffect";
        const string enemyEffectOwnerReceiveEffectID = "EnemyEffectOwnerReceiveEffect";
        const string creatureWithEffectID = "CreatureWithEffect";
        const string whenEnemyDefeatedBaseID = "WhenEnemyDefeatedBase";
        const string whenEnemyDefeatedTagBaseID = "WhenEnemyDefeatedTagBase";
        const string effectOwnerReceiveID = "EffectOwnerReceive";
        const string purifyReceiveID = "Purify_DReceive";
        const string corruptReceiveID = "Corrupt_DReceive";
        const string purifyWordID = "Purification";
        const string corruptionWordID = "Corruption";
        const string additionalPurifyID = "AdditionalPurify";
        const string forEachID = "ForEach";
        const string previewDescriptionID = "PreviewDescription";
        const string xTimesID = "XTimes";
        const string whereXID = "WhereX";
        const string whereXTimesID = "WhereXTimes";
        const string ifYouDoID = "IfYouDo";
        const string dieYouOwnID = "DieYouOwn";
        const string inYourHandID = "InYourHand";
        const string effectYouHaveID = "EffectYouHave";
        const string effectSentinelsHaveID = "EffectSentinelsHave";
        const string atTheEndOfItsTurnID = "AtTheEndOfItsTurn";
        const string atTheEndOfTheirTurnID = "AtTheEndOfTheirTurn";
        const string atTheEndOfYourTurnID = "AtTheEndOfYourTurn";
        const string atTheEndOfYourNextTurnID = "AtTheEndOfYourNextTurn";
        const string atTheEndOfEnemiesTurnID = "AtTheEndOfEnemiesTurn";
        const string atTheStartOfEnemiesTurnID = "AtTheStartOfEnemiesTurn";
        const string atTheStartOfItsTurnID = "AtTheStartOfItsTurn";
        const string atTheStartOfTheirTurnID = "AtTheStartOfTheirTurn";
        const string atTheStartOfYourTurnID = "AtTheStartOfYourTurn";
        const string untilEndOfYourTurnID = "UntilEndOfYourTurn";
        const string untilStartOfYourNextTurnID = "UntilStartOfYourNextTurn";
        const string untilEndOfEnemiesTurnID = "UntilEndOfEnemiesTurn";
        const string atTheStartOfTheBattleID = "AtTheStartOfTheBattle";
        const string firstDrawPhaseEachBattleID = "FirstDrawPhaseEachBattle";
        const string everyXTurnsID = "EveryXTurns";
        const string nextTurnID = "NextTurn";
        const string wheneverYouPlayAID = "WheneverYouPlayA";
        const string addDieID = "AddDie";
        const string drawFewerDieID = "SubtractDie";
        const string discardDieFromHandID = "DiscardDieFromHand";
        const string infinityID = "Infinity";
        const string conditionActivationThenDecreaseFormatID = "ConditionActivationThenDecreaseFormat";
        const string roundedUpID = "RoundedUp";
        const string roundedDownID = "RoundedDown";
        const string endTurnRemainDiceChantTextID = "EndTurnRemainDiceChant";
        const string corruptionNotIncreasedByCorruptionModifierID = "CorruptionNotIncreasedByCorruptionModifier";
        const string thisPurifyCanTriggerCriticalID = "ThisPurifyCanTriggerCritical";
        const string wheneverYouDodgeCorruptionID = "WheneverYouDodgeCorruption";
        const string ifHaveLessThanOtherwiseID = "IfHaveLessThanOtherwise";
        const string ifHaveLessThanOtherwiseWindSkitter = "IfHaveLessThanOtherwiseWindSkitter";
        const string dodgeCantBeLowerID = "DodgeCantBeLower";
        const string resetSoulHeatID = "ResetSoulHeat";
        const string onePlusChantingID = "OnePlusChanting";
        const string evenOddSoulHeatID = "EvenOddSoulHeat";
        const string halfOfYourSoulHeatID = "HalfOfYourSoulHeat";
        const string increasesSoulHeatHeatID = "IncreasesSoulHeat";
        const string actionTopicFormatID = "ActionTopicFormat";
        const string whenTriggeredID = "WhenTriggered";
        const string castOrbActionBaseID = "CastOrbActionBase";
        const string drawTheSameAmountID = "DrawTheSameAmount";
        const string whenReachEffectActivateBaseID = "WhenReachEffectActivateBase";
        const string afterFirstCantSeeMeterBaseID = "AfterFirstCantSeeMeterBase";
        const string afterFirstCantSeeMeterTagBaseID = "AfterFirstCantSeeMeterTagBase";
        const string wheneverPlayAVirtueID = "WheneverPlayAVirtue";
        const string whenThisCounterReachesID = "WhenThisCounterReaches";
        /// <summary>
        /// Source table: its TableChanged event feeds currentBattleTable, and its GetTable result
        /// is yielded in Start before the loaded event is raised.
        /// </summary>
        [SerializeField] private LocalizedStringTable battleTable;
        /// <summary>
        /// Raised from Start after the first table fetch, before LocalizationTableLoaded becomes
        /// true.
        /// </summary>
        [SerializeField] private VoidEvent OnLocalizedTableLoaded;
        /// <summary>
        /// Used only by the two effect-owner-receive formatters, which run their template through
        /// ReplacePreposition in the at-or-above-INFINITY branch.
        /// </summary>
        [SerializeField] private EffectCustomDescription effectCustomDescription;
        [SerializeField] private UnforgeableTag unforgeableTag;
        [SerializeField] private Tag timelessTag;
        public UnforgeableTag UnforgeableTag { get => unforgeableTag; }
        public Tag TimelessTag { get => timelessTag; }
        
        /// <summary>
        /// Set only by BattleTableChanged; while it is still null, every lookup throws inside
        /// GetLocalizedString and returns that method's failure text instead.
        /// </summary>
        private StringTable currentBattleTable;

        /// <summary>
        /// Invoked by SelectedLanguage on each locale change; this class itself refreshes no text
        /// in response.
        /// </summary>
        public System.Action OnLanguageChanged;
        private bool localizationTableLoaded;
        public bool LocalizationTableLoaded { get => localizationTableLoaded;  }

        /// <summary>
        /// If an instance is already registered, this copy destroys its own GameObject; otherwise
        /// it is kept across scene loads. In both cases base.Awake runs after this check.
        /// </summary>
        protected override void Awake()
        {
            if (ReferenceSingleton<LocalizationManager>.instance != null)
                Destroy(gameObject);
            else
                DontDestroyOnLoad(gameObject);

            base.Awake();
        }

        /// <summary>
        /// Runs as a coroutine. The subscriptions come first, so a table or locale change during
        /// loading still reaches the handlers. GetTable's result is then yielded, which resumes the
        /// coroutine on a later frame, and only after that are the event and flag set.
        /// </summary>
        IEnumerator Start()
        {
            LocalizationSettings.SelectedLocaleChanged += SelectedLanguage;
            battleTable.TableChanged += BattleTableChanged;
            StringTable table = battleTable.GetTable();
            yield return table;
            OnLocalizedTableLoaded.Raise();

            // Becomes true only after Raise has returned.
            localizationTableLoaded = true;
        }

        /// <summary>
        /// The locale argument is ignored; subscribers learn only that the language changed.
        /// </summary>
        void SelectedLanguage(Locale locale)
        {
            OnLanguageChanged?.Invoke();
        }

        /// <summary>
        /// Replacing the reference here is what makes every later lookup read the newest table.
        /// </summary>
        public void BattleTableChanged(StringTable newStringTable)
        {
            currentBattleTable = newStringTable;
        }

        /// <summary>
        /// Returns the entry's localized value. Any exception from the lookup, such as a null table
        /// before the first TableChanged callback, is logged and turned into a string that names
        /// the failed ID, so callers always receive a string.
        /// </summary>
        public string GetLocalizedString(string ID)
        {
            try
            {
                return currentBattleTable[ID].LocalizedValue;
            }
            catch (System.Exception)
            {
                Debug.Log($"GetLocalizedString failed. -> ID: {ID}");
                return $"GetLocalizedString failed. -> ID: {ID}";
            }            
        }

        public string GetLocalizedClick()
        {
            return GetLocalizedString(clickID);
        }

        public string GetLocalizedX()
        {
            return GetLocalizedString(xID);
        }
        
        public string GetLocalizedY()
        {
            return GetLocalizedString(yID);
        }

        public string GetLocalizedSpace()
        {
            return GetLocalizedString(spaceID);
        }

        public string GetLocalizedColon()
        {
            return GetLocalizedString(colonID);
        }

        public string GetLocalizedDotAtTheEndFormat()
        {
            return GetLocalizedString(dotAtTheEndFormatID);
        }

        public string GetLocalizedDiceTypeCharacterOwnerFormatt()
        {
            return GetLocalizedString(diceTypeCharacterOwnerFormattID);
        }

        public string GetLocalizedNeutral()
        {
            return GetLocalizedString(neutralID);
        }

        /// <summary>
        /// Reuses the plain decrease template but fills its amount slot with the localized
        /// DecreaseByHalf entry instead of a number.
        /// </summary>
        public string GetLocalizedDecreaseEffectDecreaseByHalf(Effect effect)
        {
            return Smart.Format(GetLocalizedString(decreaseEffectID), effect.GetEffectName(), GetLocalizedString("DecreaseByHalf"));
        }

        /// <summary>
        /// playerEffect picks the "your" wording key. Both keys go through the shared formatter, so
        /// its NO_VALUE handling applies to either.
        /// </summary>
        public string GetLocalizedDecreaseEffect(Effect effect, int decreaseAmount, bool playerEffect = false)
        {
            string toUse = playerEffect ? decreaseYourEffectID : decreaseEffectID;
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, toUse);
        }

        public string GetLocalizedThenDecreaseEffect(Effect effect, int decreaseAmount, bool playerEffect = false)
        {
            string toUse = playerEffect ? thenDecreaseYourEffectID : thenDecreaseEffectID;
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, toUse);
        }

        /// <summary>
        /// Takes the amount already as text, so a caller can put any formatted value in the slot.
        /// WhenReachEffectActivateBase is its only caller, and it always uses the non-player key.
        /// </summary>
        string GetLocalizedThenDecreaseEffectFormatted(Effect effect, string amount)
        {
            return Smart.Format(GetLocalizedString(thenDecreaseEffectID), effect.GetEffectName(), amount);
        }

        public string GetLocalizedThenDecreaseThatSentinelEffect(Effect effect, int decreaseAmount)
        {
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, thenDecreaseThatSentinelEffectID);
        }

        public string GetLocalizedThenDecreaseThatEnemyEffect(Effect effect, int decreaseAmount)
        {
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, thenDecreaseThatEnemyEffectID);
        }

        /// <summary>
        /// Same shared formatter with the increase key; the amount fills the same slot a decrease
        /// amount would.
        /// </summary>
        public string GetLocalizedThenIncreaseEffect(Effect effect, int decreaseAmount)
        {
            return GetLocalizedIncreaseDecreaseEffectFormatted(effect, decreaseAmount, thenIncreaseEffectID);
        }

        /// <summary>
        /// Argument {0} is the effect name and {1} the amount. A NO_VALUE amount is formatted as
        /// the number 99999999, and that digit text is then replaced with the localized X, so the
        /// template's wording around the slot is kept. Any other amount, including 0 or negatives,
        /// is formatted as it is.
        /// </summary>
        string GetLocalizedIncreaseDecreaseEffectFormatted(Effect effect, int amount, string idToUse)
        {
            if(amount == EffectsValues.NO_VALUE)
            {
                return Smart.Format(GetLocalizedString(idToUse), effect.GetEffectName(), 99999999).Replace("99999999", GetLocalizedX());
            }

            return Smart.Format(GetLocalizedString(idToUse), effect.GetEffectName(), amount);
        }

        public string GetLocalizedLoseAllEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(loseAllEffectID), effect.GetEffectName());
        }

        public string GetLocalizedThenLoseAllEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(thenLoseAllEffectID), effect.GetEffectName());
        }

        public string GetLocalizedThenEnemyLoseAllEffect(Effect effect)
        {
            return Smart.Format(GetLocalizedString(thenEnemyLoseAllEffectID), effect.GetEffectName());
        }

        /// <summary>
        /// Branch order matters. NO_VALUE or -1 becomes the localized X before the infinity test,
        /// so those never reach the infinity branch. For other amounts, {0} is the amount text and
        /// {1} the effect name; for example, amount 3 puts "3" in {0}.
        /// </summary>
        public string GetLocalizedEffectOwnerReceiveEffectFormatted(Effect effect, int amount)
        {
            string thirdArgument = "" + amount;
            if(amount == EffectsValues.NO_VALUE || amount == -1)
            {
                thirdArgument = GetLocalizedX();
            }
            else if(amount >= EffectsValues.INFINITY)
            {
                // The infinity entry is formatted with the effect name first, and that whole
                // phrase becomes the only argument to the rewritten template.
                return Smart.Format(effectCustomDescription.ReplacePreposition(GetLocalizedString(effectOwnerReceiveEffectID)), 
                    Smart.Format(GetLocalizedInfinity(), effect.GetEffectName()));
            }

            return Smart.Format(GetLocalizedString(effectOwnerReceiveEffectID), thirdArgument, effect.GetEffectName());
        }

        /// <summary>
        /// Same branches and argument order as the player version above, using the enemy template
        /// key.
        /// </summary>
        public string GetLocalizedEnemyEffectOwnerReceiveEffectFormatted(Effect effect, int amount)
        {
            string thirdArgument = amount.ToString();
            if (amount == EffectsValues.NO_VALUE || amount == -1)
            {
                thirdArgument = GetLocalizedX();
            }
            else if(amount >= EffectsValues.INFINITY)
            {
                return Smart.Format(effectCustomDescription.ReplacePreposition(GetLocalizedString(enemyEffectOwnerReceiveEffectID)), 
                    Smart.Format(GetLocalizedInfinity(), effect.GetEffectName()));
            }

            return Smart.Format(GetLocalizedString(enemyEffectOwnerReceiveEffectID), thirdArgument, effect.GetEffectName());
        }

        public string GetLocalizedCreatureWithEffect()
        {
            return GetLocalizedString(creatureWithEffectID);
        }

        public string GetLocalizedWhenEnemyDefeatedBase()
        {
            return GetLocalizedString(whenEnemyDefeatedBaseID);
        }

        public string GetLocalizedWhenEnemyDefeatedTagBase()
        {
            return GetLocalizedString(whenEnemyDefeatedTagBaseID);
        }

        public string GetLocalizedEffectOwnerReceive()
        {
            return GetLocalizedString(effectOwnerReceiveID);
        }

        /// <summary>
        /// Two-level format: the purify or corruption receive entry is formatted with amount first,
        /// and that result becomes {0} of the effect-owner-receive template.
        /// </summary>
        public string GetLocalizedEffectOwnerReceiveFormatted(bool purify, object amount)
        {
            return Smart.Format(GetLocalizedString(effectOwnerReceiveID), 
                purify ? Smart.Format(GetLocalizedPurifyReceive(), amount) : Smart.Format(GetLocalizedCorruptReceive(), amount));
        }

        public string GetLocalizedPurifyReceive()
        {
            return GetLocalizedString(purifyReceiveID);
        }

        public string GetLocalizedCorruptReceive()
        {
            return GetLocalizedString(corruptReceiveID);
        }

        string GetLocalizedPurifyWord()
        {
            return GetLocalizedString(purifyWordID);
        }

        string GetLocalizedCorruptionWord()
        {
            return GetLocalizedString(corruptionWordID);
        }

        public string GetLocalizedPurifyOrCorruptionWord(bool purify)
        {
            if (!purify)
                return GetLocalizedCorruptionWord();

            return GetLocalizedPurifyWord();
        }

        public string GetLocalizedAdditionalPurify()
        {
            return GetLocalizedString(additionalPurifyID);
        }

        public string GetLocalizedForEach()
        {
            return GetLocalizedString(forEachID);
        }

        public string GetLocalizedPreviewDescription()
        {
            return GetLocalizedString(previewDescriptionID);
        }

        public string GetLocalizedXTimes()
        {
            return GetLocalizedString(xTimesID);
        }

        /// <summary>
        /// Both -1 and NO_VALUE are treated as an unknown count. The template is formatted with
        /// 999999999 in {1}, then that digit text is replaced by the localized X. Any other amount,
        /// 0 included, is formatted directly.
        /// </summary>
        public string GetLocalizedXTimesFormatted(string firstArgument, int amount)
        {
            if(amount == -1 || amount == EffectsValues.NO_VALUE)
            {
                amount = 999999999;
                return Smart.Format(GetLocalizedString(xTimesID), firstArgument, amount).Replace("999999999", GetLocalizedX());
            }

            return Smart.Format(GetLocalizedString(xTimesID), firstArgument, amount);
        }

        public string GetLocalizedWhereX(string firstArgument, bool y, string thirdArgument)
        {
            return GetLocalizedWhereXFormatted(whereXID, firstArgument, y, thirdArgument);
        }

        public string GetLocalizedWhereXTimes(string firstArgument, bool y, string thirdArgument, bool removeThirdArgument = false)
        {
            return GetLocalizedWhereXFormatted(whereXTimesID, firstArgument, y, thirdArgument, removeThirdArgument);
        }

        /// <summary>
        /// {1} is the localized Y when y is true, else X. With removeThirdArgument, " {2}" is
        /// stripped before "{2}", so a placeholder preceded by a space takes that space with it,
        /// and the third argument is not passed at all.
        /// </summary>
        string GetLocalizedWhereXFormatted(string id, string firstArgument, bool y, string thirdArgument, bool removeThirdArgument = false)
        {
            if (removeThirdArgument)
                return Smart.Format(GetLocalizedString(id).Replace(" {2}", "").Replace("{2}", ""), firstArgument, y ? GetLocalizedY() : GetLocalizedX());

            return Smart.Format(GetLocalizedString(id), firstArgument, y ? GetLocalizedY() : GetLocalizedX(), thirdArgument);
        }

        public string GetLocalizedIfYouDo()
        {
            return GetLocalizedString(ifYouDoID);
        }

        /// <summary>
        /// The inline alternative key is used only when isTheAmountOf is true and the current
        /// language reports as Simplified Chinese; all other cases share dieYouOwnID.
        /// </summary>
        public string GetLocalizedDieYouOwn(bool isTheAmountOf)
        {
            if(isTheAmountOf && LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                return GetLocalizedString("TheAmountOfDieYouOwnChinese");
            }

            return GetLocalizedString(dieYouOwnID);
        }

        /// <summary>
        /// The entry goes through RemoveLast only when the flag is set and the current language is
        /// Japanese or Traditional Chinese; in every other case it is returned unchanged.
        /// </summary>
        public string GetLocalizedInYourHand(bool removeDotIfJapaneseOrTraditionalChinese)
        {
            string toReturn = GetLocalizedString(inYourHandID);
            if(removeDotIfJapaneseOrTraditionalChinese)
            {
                if(LanguagesIndexes.IsCurrentLanguageJapanese() || LanguagesIndexes.IsCurrentLanguageTraditionalChinese())
                {
                    toReturn = toReturn.RemoveLast();
                }
            }

            return toReturn;
        }

        public string GetLocalizedEffectYouHave()
        {
            return GetLocalizedString(effectYouHaveID);
        }

        public string GetLocalizedEffectSentinelsHaveFormatted(Effect effect)
        {
            return Smart.Format(GetLocalizedString(effectSentinelsHaveID), effect.GetEffectName());
        }

        /// <summary>
        /// Builds "C" tags for chapters 1 to 3 that are not in chapterMute; for example, [2] gives
        /// "C1C3". An empty list returns an empty string rather than "C1C2C3", a list holding 1, 2
        /// and 3 also returns empty, and a null list throws on Count. The string table is not read
        /// here.
        /// </summary>
        public string GetChapterAppearanceText(List<int> chapterMute)
        {
            string chapterText = "";
            if(chapterMute.Count > 0)
            {
                for (int i = 1; i < 4; i++)
                {
                    if(!chapterMute.Contains(i))
                        chapterText = chapterText + "C" + i;
                }
            }
            return chapterText;
        }

        public string GetLocalizedAtTheEndOfItsTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfItsTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfTheirTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfTheirTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfYourTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfYourTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfYourNextTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfYourNextTurnID, withSpace);
        }

        public string GetLocalizedAtTheEndOfEnemiesTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheEndOfEnemiesTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfEnemiesTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfEnemiesTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfItsTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfItsTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfTheirTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfTheirTurnID, withSpace);
        }

        public string GetLocalizedAtTheStartOfYourTurn(bool withSpace = false)
        {
            return TurnStringWithSpace(atTheStartOfYourTurnID, withSpace);
        }

        public string GetLocalizedUntilStartOfYourNextTurn()
        {
            return GetLocalizedString(untilStartOfYourNextTurnID);
        }

        public string GetLocalizedAtTheStartOfTheBattle(bool withSpace = false) 
        {
            return TurnStringWithSpace(atTheStartOfTheBattleID, withSpace);
        }

        public string GetLocalizedFirstDrawPhaseEachBattle(bool withSpace = false)
        {
            return TurnStringWithSpace(firstDrawPhaseEachBattleID, withSpace);
        }

        /// <summary>
        /// Shared by the turn-timing getters. It appends the localized Space entry, not a literal
        /// space, only when withSpace is true.
        /// </summary>
        string TurnStringWithSpace(string id, bool withSpace)
        {
            return GetLocalizedString(id) + (withSpace ? GetLocalizedSpace() : "");
        }

        public string GetLocalizedNextTurn()
        {
            return GetLocalizedString(nextTurnID);
        }

        public string GetLocalizedEveryXTurns()
        {
            return GetLocalizedString(everyXTurnsID);
        }

        public string GetLocalizedWheneverYouPlayA()
        {
            return GetLocalizedString(wheneverYouPlayAID);
        }

        public string GetLocalizedAddDie()
        {
            return GetLocalizedString(addDieID);
        }

        public string GetLocalizedSubtractDie()
        {
            return GetLocalizedString(drawFewerDieID);
        }

        public string GetLocalizedDiscardDieFromHand()
        {
            return GetLocalizedString(discardDieFromHandID);
        }

        public string GetLocalizedInfinity()
        {
            return GetLocalizedString(infinityID);
        }

        /// <summary>
        /// {0} and {1} are passed through as given, and {2} is a full then-decrease sentence built
        /// with the non-player key, so it inherits that formatter's NO_VALUE handling.
        /// decreaseAmount defaults to 1.
        /// </summary>
        public string GetLocalizedConditionActivationThenDecreaseFormatFormatted(string firstArgument, string secondArgument, Effect effect, int decreaseAmount = 1)
        {
            return Smart.Format(GetLocalizedString(conditionActivationThenDecreaseFormatID), 
                firstArgument, secondArgument, GetLocalizedThenDecreaseEffect(effect, decreaseAmount));
        }

        public string GetLocalizedRoundedUp()
        {
            return GetLocalizedString(roundedUpID);
        }

        public string GetLocalizedRoundedDown()
        {
            return GetLocalizedString(roundedDownID);
        }

        public string GetLocalizedEndTurnRemainDiceChantText()
        {
            return GetLocalizedString(endTurnRemainDiceChantTextID);
        }

        public string GetLocalizedCorruptionNotIncreasedByCorruptionModifier()
        {
            return GetLocalizedString(corruptionNotIncreasedByCorruptionModifierID);
        }

        public string GetLocalizedThisPurifyCanTriggerCritical()
        {
            return GetLocalizedString(thisPurifyCanTriggerCriticalID);
        }

        public string GetLocalizedWheneverYouDodgeCorruption()
        {
            return GetLocalizedString(wheneverYouDodgeCorruptionID);
        }

        /// <summary>
        /// The arguments go in one object array: {0} is the effect's MaxEffectAmount, {1} its name,
        /// and {2} and {3} the two action descriptions in order.
        /// </summary>
        public string GetLocalizedIfHaveLessThanOtherwiseFormatted(Effect effect, string firstActionDescription, string secondActionDescription)
        {
            return Smart.Format(GetLocalizedString(ifHaveLessThanOtherwiseID), new object[]
            { 
                effect.MaxEffectAmount, 
                effect.GetEffectName(),
                firstActionDescription,
                secondActionDescription
            });
        }

        public string GetLocalizedDodgeCantBeLower()
        {
            return GetLocalizedString(dodgeCantBeLowerID);
        }

        public string GetLocalizedResetSoulHeat()
        {
            return GetLocalizedString(resetSoulHeatID);
        }

        public string GetLocalizedOnePlusChanting()
        {
            return GetLocalizedString(onePlusChantingID);
        }

        public string GetLocalizedEvenOddSoulHeat()
        {
            return GetLocalizedString(evenOddSoulHeatID);
        }

        public string GetLocalizedHalfOfYourSoulHeat()
        {
            return GetLocalizedString(halfOfYourSoulHeatID);
        }

        /// <summary>
        /// {0} is the increase amount, formatted as given.
        /// </summary>
        public string GetLocalizedIncreasesSoulHeatHeatID(int increaseAmount)
        {
            return Smart.Format(GetLocalizedString(increasesSoulHeatHeatID), increaseAmount);
        }

        public string GetLocalizedActionTopicFormat()
        {
            return GetLocalizedString(actionTopicFormatID);
        }

        public string GetLocalizedWhenTriggered()
        {
            return GetLocalizedString(whenTriggeredID);
        }

        public string GetLocalizedCastOrbActionBase()
        {
            return GetLocalizedString(castOrbActionBaseID);
        }

        public string GetLocalizedDrawTheSameAmount()
        {
            return GetLocalizedString(drawTheSameAmountID);
        }

        /// <summary>
        /// {0} is the trigger amount text and {1} the effect name. {2} is the activation
        /// description passed through RemoveLastIfDotOrComma and then UppercaseFirst. {3} is a
        /// then-decrease sentence for the same effect, with amountToTriggerFormatted as its amount
        /// text.
        /// </summary>
        public string GetLocalizedWhenReachEffectActivateBaseFormatted(string amountToTriggerText, Effect effect,
            string activationDescription, string amountToTriggerFormatted)
        {
            return Smart.Format(GetLocalizedString(whenReachEffectActivateBaseID), new object[]
            {
                amountToTriggerText,
                effect.GetEffectName(),
                LanguagesIndexes.RemoveLastIfDotOrComma(activationDescription).UppercaseFirst(),
                GetLocalizedThenDecreaseEffectFormatted(effect, amountToTriggerFormatted)
            });
        }

        public string GetLocalizedAfterFirstCantSeeMeterBase(string meterNameLocalized)
        {
            return Smart.Format(GetLocalizedString(afterFirstCantSeeMeterBaseID), meterNameLocalized);
        }

        public string GetLocalizedAfterFirstCantSeeMeterTagBase(string meterNameLocalized, Effect effect)
        {
            return Smart.Format(GetLocalizedString(afterFirstCantSeeMeterTagBaseID), meterNameLocalized, effect.GetEffectName());
        }

        public string GetLocalizedWheneverPlayAVirtue()
        {
            return GetLocalizedString(wheneverPlayAVirtueID);
        }

        public string GetLocalizedWhenThisCounterReaches()
        {
            return GetLocalizedString(whenThisCounterReachesID);
        }

        public string GetLocalizedGainWithDrawBack()
        {
            return GetLocalizedString("GainWithDrawBackChant");
        }

        /// <summary>
        /// Reads through the singleton Instance rather than this object and returns the raw entry,
        /// with any placeholders in it left unformatted.
        /// </summary>
        public string GetLocalizedUnforgeable()
        {
            return Instance.GetLocalizedString("Unforgeable");
        }

        /// <summary>
        /// German removes ": {0}". Russian removes ". {0}" only when tagName is false. Russian with
        /// tagName true, and every other language, strip " {0}", "{0} " and then a bare "{0}" in
        /// that order, so an adjacent space is removed along with the placeholder.
        /// </summary>
        public string GetLocalizedUnforgeableTagName(bool tagName = true)
        {
            string toReturn = GetLocalizedUnforgeable();
            if (LanguagesIndexes.IsCurrentLanguageGerman())
            {
                return toReturn.Replace(": {0}", "");
            }
            else if(LanguagesIndexes.IsCurrentLanguageRussian() && !tagName)
            {
                return toReturn.Replace(". {0}", "");
            }

            return GetLocalizedUnforgeable().Replace(" {0}", "").Replace("{0} ", "").Replace("{0}", "");
        }

        /// <summary>
        /// Custom and Muted are looked up by inline key through Instance, in the same way as
        /// Unforgeable.
        /// </summary>
        public string GetLocalizedCustom()
        {
            return Instance.GetLocalizedString("Custom");
        }

        public string GetLocalizedMuted()
        {
            return Instance.GetLocalizedString("Muted");
        }
    }
}
