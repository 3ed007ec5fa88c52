/*
 * Holds the player's run state as a ScriptableObject: hearts, star shard gold, run counters and
 * tutorial flags, plus read-through access to the current character's anomaly and Astrea levels.
 * OnResetToStartRunState and OnResetToStartRunStateBeforeMapPopulate restore start-of-run values.
 * ModifyGold changes gold while keeping the spend achievement and the gold display event in step.
 * The remaining methods bump counters or keep maxima for other code to read.
 */
using FMODUnity;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerData", menuName = "Data/PlayerData")]
    public class PlayerData : ScriptableObject
    {
        [Header("Current Character")]
        [SerializeField] Character currentCharacter;
        public Character CurrentCharacter => currentCharacter;

        public CharacterProgression CurrentCharacterProgression => currentCharacter.CharacterProgression;
        public int CurrentCharacterCurrentAnomalyLevel => CurrentCharacterProgression.CurrentAnomalyLevel;
        /// <summary>
        /// Only levels above zero count as active, so both zero and the -1 value handled further
        /// down read as inactive.
        /// </summary>
        public bool CurrentCharacterAnomalyLevelActive => CurrentCharacterCurrentAnomalyLevel > 0;

        public int CurrentCharacterCurrentAstreaLevel => CurrentCharacterProgression.CurrentAstreaLevel;
        public bool CurrentCharacterAstreasHeartEnabled => CurrentCharacterCurrentAstreaLevel > 0;

        [SerializeField] Character anyCharacter;
        public Character AnyCharacter => anyCharacter;

        [Header("Gold")]
        [SerializeField] int startingGold;
        [SerializeField] int startingGoldBuildState;
        [SerializeField] StringEvent OnModifyGold; // It's used string here, otherwise just converting exising Int values back to string
        [SerializeField] TransformReference starShardsTransformReference;
        [SerializeField] GameObject gainStarShardsVFX;
        [SerializeField] EventReference gainStarShardsSFX;
        [SerializeField] EventReference spendStarShardsSFX;
        [SerializeField] MiscOmensHandler miscOmensHandler;

        [Header("Achievements")]
        [SerializeField] AchievementData shardSpenderAchievementData;
        public AchievementData ShardSpenderAchievementData => shardSpenderAchievementData;

        [SerializeField] SaveSystem saveSystem;

        [SerializeField] GottatinkeremallAchievementData gottatinkeremallAchievementData;

        [Header("Runtime")]
        [HorizontalLine(2, color: EColor.Black)]

        public int CurrentPlayerHearts;
        public int CurrentPlayerMaxHearts;

        public void SetCurrentCharacter(Character character)
        {
            currentCharacter = character;
        }
        public int CurrentGold;

        public int SentinelShopOrRewardTimesVisitedCounter;
        public int DestroyDiceShopItemBoughtCounter;
        public int DuplicateDiceShopItemBoughtCounter;
        public int HighestPurification;
        public int DiceFacesForgedAmount;
        public int DiceDestroyedAmount;
        public int DiceDuplicatedAmount;
        public int VirtuesUsedAmount;

        public bool AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase;

        public string HiddenAnomalyLevelSecondBossPackageName;

        public bool HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss;

        public int StarShardsSpentAmount;

        [Header("Tutorial Run and Warnings")]
        [HorizontalLine(2, color: EColor.Black)]

        public bool DisableSentinelDiceTutorialRunWarning;

        public bool SentinelShopTutorialShowed;

        public bool HandLimitWarningShowedInThisRun;
        public bool HandFullWarningShowedInThisRun;

        /// <summary>
        /// Re-raises the current gold as text after 0.1 seconds on the shared coroutine handler, so
        /// listeners refresh the display from the stored value.
        /// </summary>
        public void OnReset()
        {
            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.1f, () =>
            {
                OnModifyGold.Raise(CurrentGold.ToString());
            });
        }

        [Button]
        public void OnResetToStartRunState()
        {
            // Hearts and max hearts both start at the character's StartingHearts, so
            // currentCharacter must be set before this reset.
            CurrentPlayerHearts = currentCharacter.StartingHearts;
            CurrentPlayerMaxHearts = currentCharacter.StartingHearts;

            CurrentGold = startingGold;

            SentinelShopOrRewardTimesVisitedCounter = 0;
            DestroyDiceShopItemBoughtCounter = 0;
            DuplicateDiceShopItemBoughtCounter = 0;
            HighestPurification = 0;
            DiceFacesForgedAmount = 0;
            DiceDestroyedAmount = 0;
            DiceDuplicatedAmount = 0;
            VirtuesUsedAmount = 0;
            StarShardsSpentAmount = 0;

            AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = false;
            Debug.Log("AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase: " + AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase.ToString());

            //It's used to store Gottatinkeremall companions between runs
            if (!gottatinkeremallAchievementData.IsUnlocked())
                gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList.Clear();

            DisableSentinelDiceTutorialRunWarning = saveSystem.IsSentinelTutorialWarningPlayed(); //Only disable warning if player played the tutorial
            SentinelShopTutorialShowed = saveSystem.IsSentinelShopTutorialShowed();

            // These warnings are per run and rearm at each reset, unlike the tutorial flags read
            // from the save system above.
            HandLimitWarningShowedInThisRun = false;
            HandFullWarningShowedInThisRun = false;
        }

        /// <summary>
        /// Clears the hidden anomaly boss fields in a step separate from the main reset, for
        /// callers that run it before the map is populated.
        /// </summary>
        public void OnResetToStartRunStateBeforeMapPopulate()
        {
            HiddenAnomalyLevelSecondBossPackageName = "";

            HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = false;
        }

        [Button]
        public void GainOneHeart()
        {
            CurrentPlayerHearts++;
        }

        /// <summary>
        /// Positive amounts are gains. Everything else, zero included, goes through the spend
        /// branch, which still raises the display event and plays the spend sound.
        /// </summary>
        public void ModifyGold(int amount)
        {
            if (amount > 0)
            {
                //Only gain gold if Crimson Vault Omen is not applied
                if (!miscOmensHandler.IsCrimsomVaultActive())
                {
                    ReferenceSingleton<PoolHandler>.Instance.GetObject(gainStarShardsVFX.name, starShardsTransformReference.value.position, 4);
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainStarShardsSFX);

                    // The double modifier is applied after the effect and sound play; a gain of 5
                    // adds 10.
                    if (ReferenceSingleton<RunModifiers.RunModifiersManager>.Instance.DoubleStarShardsRunModifierActive)
                    {
                        amount *= 2;
                    }

                    CurrentGold += amount;
                    OnModifyGold.Raise(CurrentGold.ToString());
                }
            }
            else
            {
                // Tracks the total spent for the spend achievement. With a threshold of 500 and
                // 480 already spent, spending 30 reaches 510, which deletes the saved spent amount
                // and then unlocks the achievement. Once the achievement is unlocked, the check is
                // skipped.
                StarShardsSpentAmount += Mathf.Abs(amount);

                if (!shardSpenderAchievementData.IsUnlocked() && StarShardsSpentAmount >= shardSpenderAchievementData.AchievementVariableAmount)
                {
                    saveSystem.DeleteStarShardsSpentAmountSaveString();

                    shardSpenderAchievementData.Unlock(true);
                }


                // The negative amount lowers gold with no lower bound here, so callers decide
                // whether a spend is affordable.
                CurrentGold += amount;

                OnModifyGold.Raise(CurrentGold.ToString());

                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(spendStarShardsSFX);
            }
        }

        public void SentinelShopOrRewardVisited()
        {
            SentinelShopOrRewardTimesVisitedCounter++;
        }
        /// <summary>
        /// Undoes one SentinelShopOrRewardVisited call; the counter has no floor at zero.
        /// </summary>
        public void DecreaseSentinelShopOrRewardVisited()
        {
            SentinelShopOrRewardTimesVisitedCounter--;
        }

        public void DestroyDiceShopItemBought()
        {
            DestroyDiceShopItemBoughtCounter++;
        }

        public void DuplicateDiceShopItemBought()
        {
            DuplicateDiceShopItemBoughtCounter++;
        }

        /// <summary>
        /// Returns the next level number: -1 and 0 both give 1, and 3 gives 4.
        /// </summary>
        public int GetAnomalyLevelUnlockedNumberForUnlockables()
        {
            if (CurrentCharacterCurrentAnomalyLevel == -1)
            {
                return 1;
            }

            return CurrentCharacterCurrentAnomalyLevel + 1;
        }

        /// <summary>
        /// Same mapping as for the anomaly level, applied to the Astrea level.
        /// </summary>
        public int GetAstreaLevelUnlockedNumberForUnlockables()
        {
            if(CurrentCharacterCurrentAstreaLevel == -1)
            {
                return 1;
            }

            return CurrentCharacterCurrentAstreaLevel + 1;
        }

        /// <summary>
        /// Keeps the running maximum: after 7, a later 5 leaves it at 7.
        /// </summary>
        public void SetHighestPurification(int newValue)
        {
            if (newValue > HighestPurification)
            {
                HighestPurification = newValue;
            }
        }
    }
}
