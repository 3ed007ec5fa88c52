/*
 * Sets up and tears down a battle and runs the casting of each player die, companion die or virtue
 * action. InitializeBattle resets the dice pools and hands off to TurnManager. Over staggered
 * frames it then initializes the dice holder, picks the enemy list and finally starts either the
 * Astrea splitting animation or GameStateManager's battle. Enemies go through
 * currentBattleCorruptedAnimals: override checks may force a package first, and a flag makes the
 * pick keep it instead of reading the map node's package. Casting needs SetCurrentActionInstance,
 * then BeforeActionCasted, then ActionCasted, which may dispose the action and always clears
 * currentActionInstance; lateCurrentActionInstance keeps the last action for later cast hooks.
 */
using cherrydev;
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using GalreNia.RunTimeSets;
using GalreNia.Singletons;
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class BattleHandler : ReferenceSingleton<BattleHandler>
    {
        /// <summary>
        /// A fixed frame count offered read-only through FramesToWaitToUpdateCorruption; as a const
        /// it cannot be changed in the Inspector.
        /// </summary>
        private const int framesToWaitToUpdateCorruption = 6;

        public int FramesToWaitToUpdateCorruption => framesToWaitToUpdateCorruption;

        [Header("Battle")]
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private BattleCorruptedAnimalsList battleCorruptedAnimalsList;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private BattleActions.PlayerCurrentRunes playerCurrentRunes;

        public CurrentCorruptedAnimals CurrentCorruptedAnimals => currentCorruptedAnimals;
        public MapHandler MapHandler => mapHandler;
        public PlayerDiceHolder PlayerDiceHolder => playerDiceHolder;
        public BattleActions.PlayerCurrentRunes PlayerCurrentRunes => playerCurrentRunes;

        [Header("Tags")]
        [SerializeField] private Tag refreshedTag;

        public Tag RefreshedTag => refreshedTag;

        [Header("References")]
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private VoidEvent OnHideHeartIcon;

        /// <summary>
        /// Reads the reference's value on every access, so it follows whatever object the reference
        /// holds at that moment.
        /// </summary>
        public GameObject PlayerGameObject => playerGameObjectReference.value;

        [Header("Dice Bag")]
        [SerializeField] private PlayerDiceInventoryData diceBag;
        [SerializeField] private PlayerDiceInventoryData allDiceBag;
        [SerializeField] private PlayerDiceInventoryData discard;

        [Header("Events")]
        [SerializeField] private VoidEvent OnPopulateEnemies;
        [SerializeField] private DiceEvent OnSpecificDiceCasted;
        [SerializeField] private DiceEvent OnSpecificDiceCastedBeforeActionCasted;
        [SerializeField] private VoidEvent OnEnableTurnCounterText;
        [SerializeField] private VoidEvent OnEnableDrawPoolAndDiscardCounterText;
        [SerializeField] private VoidEvent OnEndOfBattleInitialize;
        [SerializeField] private StringEvent OnShowThenHideDialogueCustomizedPlayer;

        [Header("Omen")]
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;
        [SerializeField] private MiscOmensHandler miscOmensHandler;
        [SerializeField] private SothisOmensHandler sothisOmensHandler;
        [SerializeField] private CellariusOmensHandler cellariusOmensHandler;

        [Header("Cursed Sands")]
        [SerializeField] private DiceTier hexDiceTier;

        [Header("Achievement")]
        [SerializeField] private AchievementData virtuousWarriorAchievementData;
        [SerializeField] private AchievementData endlessTricksAchievementData;

        [Header("Astrea")]
        [SerializeField] private AstreaFirstPhaseSplittingHandler astreaFirstPhaseSplittingHandler;

        [Header("First Battle Override")]
        [SerializeField] private GameController gameController;
        [SerializeField] private PlayerProgressionData playerProgressionData;

        [Header("Tutorial Run Warning")]
        [SerializeField] private PlayerData playerData;

        public PlayerData PlayerData => playerData;

        [Header("Runtime")]
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;

        /// <summary>
        /// Cached in Start from the player object, so members that use them must not run before
        /// Start.
        /// </summary>
        private PlayerCorruptionStats playerCorruptionStats;
        /// <summary>
        /// One-shot flag: when set, the final battle start waits an extra half second and the flag
        /// is cleared.
        /// </summary>
        private bool initializingBattleFromContinue;
        public void SetInitializingBattleFromContinue(bool value) => initializingBattleFromContinue = value;
        private Dice justDiscardedDice;
        public Dice JustDiscardedDice => justDiscardedDice;
        public void SetJustDiscardedDice(Dice discardedDice) => justDiscardedDice = discardedDice;
        private PlayerEffects playerEffects;
        private PlayerSpriteControl playerSpriteControl;
        /// <summary>
        /// Set when an override has already written the enemy list; PickCorruptedAnimalsToBattle
        /// then skips the map node's package and clears the flag, so one force lasts for a single
        /// pick.
        /// </summary>
        private bool forcedCurrentBattleCorruptedAnimals = false;
        /// <summary>
        /// Lasts for one cast: while set, a player's hex die is not disposed in ActionCasted, and
        /// ActionCasted clears it at its end.
        /// </summary>
        private bool purgingIncenseActivated;
        public void PurgingIncenseActivated() => purgingIncenseActivated = true;
        public GameObject RandomPurifySecondTarget;

        /// <summary>
        /// The player GameObjectReference must already hold the player when Start runs, or these
        /// lookups fail.
        /// </summary>
        private void Start()
        {
            playerCorruptionStats = PlayerGameObject.GetComponent<PlayerCorruptionStats>();
            playerEffects = PlayerGameObject.GetComponent<PlayerEffects>();
            playerSpriteControl = PlayerGameObject.GetComponent<PlayerSpriteControl>();
        }

        /// <summary>
        /// The order of steps matters: TurnManager starts at once, and the dice holder and
        /// game-state reset follow ten frames later. Enemies are picked in that same callback,
        /// before a further three-frame wait, so the list is filled before the battle begins.
        /// Passing true for dontPickCorruptedAnimalsToBattle leaves the current enemy list as it
        /// is.
        /// </summary>
        public void InitializeBattle(bool ambushBattle, bool resetDiceBadAndDiscard, bool dontPickCorruptedAnimalsToBattle = false)
        {
            justDiscardedDice = null;

            OnHideHeartIcon.Raise();
            OnEnableTurnCounterText.Raise();
            OnEnableDrawPoolAndDiscardCounterText.Raise();


            // Refills the bag from the full dice set and empties the discard, so the battle starts
            // from the whole collection.
            if (resetDiceBadAndDiscard)
            {
                diceBag.SetInventoryItems(allDiceBag.InventoryItems);
                discard.OnResetToStartRunState();
            }

            ReferenceSingleton<TurnManager>.Instance.InitializeBattle(ambushBattle);

            InvokeAlternatives.InvokeAfterMultipleFrames(this, 10, () =>
            {
                playerDiceHolder.InitializeBattle();
                ReferenceSingleton<GameStateManager>.Instance.InitializeBattleResetGameStateSOs();

                if (!dontPickCorruptedAnimalsToBattle)
                {
                    PickCorruptedAnimalsToBattle();
                }

                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
                {
                    // Battles resumed from a saved run get the extra half-second wait before
                    // starting; the flag is cleared first so the next battle takes the normal
                    // path.
                    if (initializingBattleFromContinue)
                    {
                        initializingBattleFromContinue = false;
                        InvokeAlternatives.Invoke(this, 0.5f, () =>
                        {
                            InitializeBattleGameStateManager();
                        });
                    }
                    else
                    {
                        InitializeBattleGameStateManager();
                    }
                });
            });
        }

        private void InitializeBattleGameStateManager()
        {
            // In Astrea's first phase the splitting animation coroutine runs in place of
            // GameStateManager.InitializeBattle, which this method then does not call.
            if (IsOnAstreaFirstPhaseBattle())
            {
                Debug.Log("IsOnAstreaFirstPhaseBattle()");
                StartCoroutine(astreaFirstPhaseSplittingHandler.AstreaSplittingAnimation());
            }
            else
            {
                ReferenceSingleton<GameStateManager>.Instance.InitializeBattle();
            }
        }

        /// <summary>
        /// True only on Astrea's heart, in a boss battle, while playerData says the first phase is
        /// not yet defeated; for example once that flag is true the same boss node gives false.
        /// </summary>
        public bool IsOnAstreaFirstPhaseBattle()
        {
            Debug.Log("---****----mapHandler.IsOnAstreasHeart: " + mapHandler.IsOnAstreasHeart);
            Debug.Log("---****----mapHandler.BossBattle: " + mapHandler.BossBattle);
            Debug.Log("---****----playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase: " + playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase);
            Debug.Log("---****----IsOnAstreaFirstPhaseBattle: " + (mapHandler.IsOnAstreasHeart && mapHandler.BossBattle && !playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase));
            return mapHandler.IsOnAstreasHeart && mapHandler.BossBattle && !playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase;
        }

        /// <summary>
        /// The Button attribute lets this be run from the Inspector as well.
        /// </summary>
        [Button]
        public void PickCorruptedAnimalsToBattle()
        {
            // Three sources: a normal battle applies the overrides and, unless one forced a list,
            // reads the current map node's package. A debug battle with Package set copies from
            // battleCorruptedAnimalsPackage. A debug battle without Package keeps the array
            // already set. OnPopulateEnemies is raised in every case.
            if (!currentBattleCorruptedAnimals.DebugBattle)
            {
                CheckFirstTimePlayingWithMoonieEnemyOverride();
                CheckHiddenAnomalyLevelEnemyOverride();
                currentCorruptedAnimals.StoreAllCorruptedAnimals();

                if (!forcedCurrentBattleCorruptedAnimals)
                {
                    List<CorruptedAnimalData> battleCorruptedAnimals = battleCorruptedAnimalsList.GetEnemyPackage(mapHandler.CurrentNodeData.BattlePackage).CorruptedAnimals.DuplicateAsList();
                    currentBattleCorruptedAnimals.CorruptedAnimals = battleCorruptedAnimals.ToArray();
                }
            }else if (currentBattleCorruptedAnimals.Package)
            {
                List<CorruptedAnimalData> battleCorruptedAnimals = currentBattleCorruptedAnimals.battleCorruptedAnimalsPackage.CorruptedAnimals.DuplicateAsList();
                currentBattleCorruptedAnimals.CorruptedAnimals = battleCorruptedAnimals.ToArray();
            }


            OnPopulateEnemies.Raise();
            // Consumes any force so the next battle reads its own package again.
            forcedCurrentBattleCorruptedAnimals = false;
        }
        
        /// <summary>
        /// Forces scripted enemies for a first run with Moonie in the first area. Area level 0 uses
        /// the first package and level 2 the second. Level 5 uses the hard third package on a
        /// BATTLEHARD node and the normal third one otherwise. For example, area 0 level 5 on a
        /// BATTLEHARD node gives ThirdBattleHardOverrideCorruptedAnimalPackageName; any other level
        /// leaves the name blank and forces nothing.
        /// </summary>
        private void CheckFirstTimePlayingWithMoonieEnemyOverride()
        {
            if (IsFirstTimePlayingWithMoonie())
            {
                if (playerProgressionData.PlayerData.CurrentCharacter == playerProgressionData.MoonieCharacter)
                {
                    if (mapHandler.CurrentAreaIndex == 0)
                    {
                        string corruptedAnimalPackageName = "";
                        if (mapHandler.CurrentAreaLevelIndex == 0)
                        {
                            corruptedAnimalPackageName = playerProgressionData.FirstBattleOverrideCorruptedAnimalPackageName;
                        }
                        else if (mapHandler.CurrentAreaLevelIndex == 2)
                        {
                            corruptedAnimalPackageName = playerProgressionData.SecondBattleOverrideCorruptedAnimalPackageName;
                        }
                        else if (mapHandler.CurrentAreaLevelIndex == 5)
                        {
                            if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEHARD)
                            {
                                corruptedAnimalPackageName = playerProgressionData.ThirdBattleHardOverrideCorruptedAnimalPackageName;
                            }
                            else
                            {
                                corruptedAnimalPackageName = playerProgressionData.ThirdBattleOverrideCorruptedAnimalPackageName;
                            }
                        }

                        if (corruptedAnimalPackageName != string.Empty)
                        {
                            SetForcedCurrentBattleCorruptedAnimals(battleCorruptedAnimalsList.GetEnemyPackage(corruptedAnimalPackageName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outside the demo, a Moonie with zero character XP counts as a first run; in the demo
        /// only the FirstTimePlayingWithMoonieDemo flag decides.
        /// </summary>
        private bool IsFirstTimePlayingWithMoonie()
        {
            if (!gameController.IsDemo)
            {
                if (playerProgressionData.MoonieCharacter.CharacterProgression.CharacterXP == 0)
                {
                    return true;
                }
            }
            else
            {
                if (playerProgressionData.FirstTimePlayingWithMoonieDemo)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// In a boss battle after the hidden anomaly level's first boss has fallen, the second
        /// boss's package replaces the node's enemies.
        /// </summary>
        private void CheckHiddenAnomalyLevelEnemyOverride()
        {
            if (mapHandler.BossBattle)
            {
                if (playerData.HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss)
                {
                    SetForcedCurrentBattleCorruptedAnimals(battleCorruptedAnimalsList.GetEnemyPackage(playerData.HiddenAnomalyLevelSecondBossPackageName));
                }
            }
        }

        /// <summary>
        /// Public, so other code can force the next battle's enemies; the call must come before the
        /// next PickCorruptedAnimalsToBattle, which keeps this list once and then clears the flag.
        /// </summary>
        public void SetForcedCurrentBattleCorruptedAnimals(BattleCorruptedAnimals battleCorruptedAnimals)
        {
            currentBattleCorruptedAnimals.CorruptedAnimals = battleCorruptedAnimals.CorruptedAnimals.Duplicate<CorruptedAnimalData>();
            forcedCurrentBattleCorruptedAnimals = true;
        }

        /// <summary>
        /// Clears the three public boost flags and resets player effects, companions, corruption
        /// stats and omens. OnEndOfBattleInitialize is raised last, after those resets have run.
        /// </summary>
        public void EndOfBattleInitialize()
        {
            Boost = false;
            LinkBoost = false;
            RollingStars = false;
            playerEffects.EndOfBattleInitialize();
            currentCorruptedAnimals.StoreAllCorruptedAnimals();
            currentCompanions.EndOfBattleInitialize();
            playerCorruptionStats.EndOfBattleInitialize();
            startBattleStartEndTurnOmensHandler.RestartOmensEndOfBattle();
            OnEndOfBattleInitialize.Raise();
        }

        /// <summary>
        /// Needs currentActionInstance already set. It runs the action's own hook and, for dice,
        /// the before-cast omens and event. It then prepares sands of time, which ActionCasted
        /// later consults when deciding whether to dispose the die.
        /// </summary>
        public void BeforeActionCasted()
        {
            currentActionInstance.ActionFace.BattleAction.BeforeActionCasted();

            if (currentActionInstance is DiceInstance)
            {
                DiceInstance diceInstanceBeforeActionCasted = currentActionInstance as DiceInstance;
                miscOmensHandler.ActivateOnDiceUsedOmensBeforeCast(diceInstanceBeforeActionCasted.Dice.DiceTier);
                OnSpecificDiceCastedBeforeActionCasted.Raise(diceInstanceBeforeActionCasted.Dice);
            }

            // Actions with DisableAutoDispose skip all sands-of-time handling here.
            if (currentActionInstance.ActionFace.BattleAction.DisableAutoDispose == false)
            {
                if (currentActionInstance is DiceInstance)
                {
                    DiceInstance diceInstance = currentActionInstance as DiceInstance;
                    if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
                    {
                        // Once-per-battle actions and hex dice never get the player's
                        // sands-of-time check.
                        if (currentActionInstance.ActionFace.BattleAction.OncePerBattle == false)
                        {
                            if (diceInstance.Dice.DiceTier != hexDiceTier)
                            {
                                playerEffects.CheckSandsOfTime();
                            }
                        }
                    }
                    else
                    {
                        // A companion die checks sands of time directly when the extra chance is
                        // already 100. Otherwise a positive Sothis hourglass chance, for example
                        // 25, becomes the extra chance before the check, and a chance of 0 only
                        // resets the check's variables.
                        if (playerEffects.SandsOfTimeExtraChance == 100)
                        {
                            playerEffects.CheckSandsOfTime();
                        }
                        else
                        {
                            int chance = sothisOmensHandler.IsHourglassModuleOmenActiveGetAdditionalSandsOfTimeChance();
                            if (chance > 0)
                            {
                                playerEffects.SetSandsOfTimeExtraChance(chance);
                                playerEffects.CheckSandsOfTime();
                            }
                            else
                            {
                                playerEffects.ResetVariablesBeforeCheckSandsOfTime();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The owner of any action not owned by the player must carry a CompanionAbility component,
        /// since GetComponent is used on it without a null check.
        /// </summary>
        public void ActionCasted()
        {
            if (currentActionInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                playerSpriteControl.PlayAttackOrSkillAnimation();
            }
            else
            {
                currentActionInstance.ActionOwner.GetComponent<CompanionAbility>().PlayActivationAnimation();
            }


            // The cast hooks run unless the first action, or the second action when it is enabled,
            // cancels them.
            bool cancelAutoOnDiceCastedOnRuneCasted = false;
            ActionFace actionFace = currentActionInstance.ActionFace;

            if (actionFace.BattleAction.CancelAutoOnDiceCastedOnRuneCasted)
            {
                cancelAutoOnDiceCastedOnRuneCasted = true;
            }
            else if (actionFace.EnableSecondAction)
            {
                if (actionFace.SecondBattleAction.CancelAutoOnDiceCastedOnRuneCasted)
                {
                    cancelAutoOnDiceCastedOnRuneCasted = true;
                }
            }

            if (cancelAutoOnDiceCastedOnRuneCasted == false)
            {
                OnDiceCastedOrOnRuneCasted();
            }


            // A die whose action has DisableAutoDispose is kept here rather than disposed, except
            // a companion's InvokeAction die, which still goes through the disposal rules below.
            bool isFlowerPlay = false;
            if(currentActionInstance is DiceInstance)
            {
                DiceInstance diceInstance = currentActionInstance as DiceInstance;
                if (currentActionInstance.ActionFace.BattleAction.DisableAutoDispose)
                {
                    isFlowerPlay = true;

                    if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                    {
                        if(currentActionInstance.ActionFace.BattleAction is BattleActions.InvokeAction)
                        {
                            isFlowerPlay = false;
                        }
                    }
                }
            }

            // Disposal rules: a player's once-per-battle die is always disposed. A player's hex
            // die is disposed unless purging incense is active or an enemy's cursed-sands check
            // returns true. Any other player or companion die is disposed unless sands of time
            // triggers. Non-dice actions are always disposed.
            if (isFlowerPlay == false)
            {
                if (currentActionInstance is DiceInstance)
                {
                    DiceInstance diceInstance = currentActionInstance as DiceInstance;

                    if (diceInstance.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
                    {
                        if (currentActionInstance.ActionFace.BattleAction.OncePerBattle == false)
                        {
                            if (diceInstance.Dice.DiceTier == hexDiceTier)
                            {
                                if (purgingIncenseActivated == false)
                                {
                                    if (currentCorruptedAnimals.IsAnyWithEnemyCursedSandsCheckCursedSands(diceInstance) == false)
                                    {
                                        currentActionInstance.DisposeAction();
                                    }
                                }    
                            }
                            else
                            {
                                if (playerEffects.IsPlayerSandsOfTimeIsSandsOfTimeTriggeredTriggerIt(diceInstance) == false)
                                {
                                    currentActionInstance.DisposeAction();
                                }
                            }
                        }
                        else
                        {
                            currentActionInstance.DisposeAction();
                        }
                    }
                    else
                    {
                        if (playerEffects.IsPlayerSandsOfTimeIsSandsOfTimeTriggeredTriggerIt(diceInstance) == false)
                        {
                            currentActionInstance.DisposeAction();
                        }
                    }
                }
                else
                {
                    currentActionInstance.DisposeAction();
                }
            }
            // Clearing here is why ActionCasted must come after BeforeActionCasted;
            // lateCurrentActionInstance still holds this action.
            currentActionInstance = null;
            purgingIncenseActivated = false;
        }

        /// <summary>
        /// Reads lateCurrentActionInstance, not currentActionInstance, so it still works after
        /// ActionCasted has cleared the current action. A die raises its event, fires dice-used
        /// omens and counts toward the endless-tricks achievement. Any other action counts as a
        /// virtue: each active enemy, the player and the Cellarius omen get the rune hook, and the
        /// virtue counters rise.
        /// </summary>
        public void OnDiceCastedOrOnRuneCasted()
        {
            if (lateCurrentActionInstance is DiceInstance)
            {
                DiceInstance diceInstance = lateCurrentActionInstance as DiceInstance;
                OnSpecificDiceCasted.Raise(diceInstance.Dice);
                miscOmensHandler.ActivateOnDiceUsedOmens(diceInstance.Dice.DiceTier);

                // Counting stops once the achievement is unlocked; with AchievementVariableAmount
                // 100 the hundredth counted die unlocks it.
                if(endlessTricksAchievementData.IsUnlocked() == false)
                {
                    playerDiceHolder.DiceUsedAmount++;

                    if(playerDiceHolder.DiceUsedAmount >= endlessTricksAchievementData.AchievementVariableAmount)
                    {
                        endlessTricksAchievementData.Unlock(true);
                    }
                }
            }
            else
            {
                List<GameObject> corruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;

                for (int i = 0; i < corruptedAnimals.Count; i++)
                {
                    corruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().OnRuneCasted();
                }
                PlayerGameObject.GetComponent<PlayerEffects>().OnRuneCasted();
                cellariusOmensHandler.OnPlayerPlayVirtueOmenAction?.Invoke();

                if (virtuousWarriorAchievementData.IsUnlocked() == false)
                {
                    playerDiceHolder.VirtuesUsedAmount++;

                    if(playerDiceHolder.VirtuesUsedAmount >= virtuousWarriorAchievementData.AchievementVariableAmount)
                    {
                        virtuousWarriorAchievementData.Unlock(true);
                    }
                }

                // This counter on PlayerData rises for every virtue, whether or not the
                // achievement is already unlocked.
                playerProgressionData.PlayerData.VirtuesUsedAmount++;
            }
        }

        /// <summary>
        /// Serialized so the action in flight shows in the Inspector; ActionCasted sets it back to
        /// null.
        /// </summary>
        [SerializeField]
        private ActionInstance currentActionInstance;

        /// <summary>
        /// Holds the last non-null action passed to SetCurrentActionInstance; this class never
        /// clears it.
        /// </summary>
        [SerializeField]
        private ActionInstance lateCurrentActionInstance;

        /// <summary>
        /// Kept apart from the cast actions and changed only through
        /// SetActionDescriptionActionInstance.
        /// </summary>
        [SerializeField]
        private ActionInstance actionDescriptionActionInstance;

        public ActionInstance CurrentActionInstance => currentActionInstance;
        public ActionInstance LateCurrentActionInstance => lateCurrentActionInstance;
        public ActionInstance ActionDescriptionActionInstance => actionDescriptionActionInstance;
        public void SetActionDescriptionActionInstance(ActionInstance actionDescriptionActionInstance)
        {
            this.actionDescriptionActionInstance = actionDescriptionActionInstance;
        }

        /// <summary>
        /// Passing null clears only the current action; the late one keeps the previous value.
        /// </summary>
        public void SetCurrentActionInstance(ActionInstance currentActionInstance)
        {
            this.currentActionInstance = currentActionInstance;

            if(currentActionInstance != null)
            {
                lateCurrentActionInstance = currentActionInstance;
            }
        }

        /// <summary>
        /// Needs a non-null currentActionInstance; true when its owner is the player or an active
        /// companion.
        /// </summary>
        public bool IsSourcePlayerOrCompanionsCurrentActionInstance()
        {
            return currentActionInstance.ActionOwner == PlayerGameObject ||
                currentCompanions.ActiveCompanions.Contains(currentActionInstance.ActionOwner);
        }

        public bool IsSourcePlayer(GameObject source)
        {
            return source == PlayerGameObject;
        }

        public bool IsSourcePlayerOrCompanions(GameObject source)
        {
            return IsSourcePlayer(source) || currentCompanions.ActiveCompanions.Contains(source);
        }

        public bool IsSourceCompanions(GameObject source)
        {
            return currentCompanions.ActiveCompanions.Contains(source);
        }

        public bool IsSourceEnemy(GameObject source)
        {
            return currentCorruptedAnimals.activeCorruptedAnimals.Contains(source);
        }

        public bool IsTargetEnemy(GameObject target)
        {
            return currentCorruptedAnimals.activeCorruptedAnimals.Contains(target);
        }

        /// <summary>
        /// Checks the same active companions list as IsSourceCompanions.
        /// </summary>
        public bool IsTargetSentinel(GameObject target)
        {
            return currentCompanions.ActiveCompanions.Contains(target);
        }

        public bool IsTargetPlayer(GameObject target)
        {
            return target == PlayerGameObject;
        }

        /// <summary>
        /// Builds at most one dialogue. The virtue warning applies only to a Moonie with zero XP in
        /// the first area who still has a playable virtue that is not must-use. The sentinel
        /// warning applies, unless turned off in playerData, when a companion exists and has such
        /// an action left. With both, the sentinel line comes first, then a newline, then the
        /// virtue line.
        /// </summary>
        public void OnMouseOverEndTurn()
        {
            bool virtueNotUsedWarning = false;
            bool sentinelDiceNotUsedWarning = false;

            if (playerData.CurrentCharacter == playerProgressionData.MoonieCharacter && playerProgressionData.MoonieCharacter.CharacterProgression.CharacterXP == 0)
            {
                if (mapHandler.CurrentAreaIndex == 0)
                {
                    if (playerCurrentRunes.IsAnyPlayableNonMustUseActions())
                    {
                        virtueNotUsedWarning = true;
                    }
                }
            }

            if (playerData.DisableSentinelDiceTutorialRunWarning == false)
            {
                if (currentCompanions.RuntimeCompanions.Count > 0)
                {
                    if (currentCompanions.IsAnyPlayableNonMustUseActions())
                    {
                        sentinelDiceNotUsedWarning = true;
                    }
                }
            }

            string warning = "";
            if (virtueNotUsedWarning && sentinelDiceNotUsedWarning)
            {
                warning = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("SentinelsDieNotUsedWarning") + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("VirtuesNotUsedWarning");
            }
            else if (virtueNotUsedWarning)
            {
                warning = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("VirtuesNotUsedWarning");
            }
            else if (sentinelDiceNotUsedWarning)
            {
                warning = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("SentinelsDieNotUsedWarning");
            }

            if (warning != "")
            {
                OnShowThenHideDialogueCustomizedPlayer.Raise(warning);
            }
        }

        /// <summary>
        /// Each hand warning shows once per run, since its flag is stored in playerData. The
        /// about-to-be-full warning fires at 6 or 7 dice in hand, and the full warning when the
        /// count equals HandLimit. For example, with 7 dice, HandLimit 7 and neither flag set, both
        /// dialogues are raised in the same call.
        /// </summary>
        public void OnStartChooseActionState()
        {
            if(playerData.HandLimitWarningShowedInThisRun == false)
            {
                if (ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() == 6 ||
                    ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() == 7)
                {
                    playerData.HandLimitWarningShowedInThisRun = true;
                    OnShowThenHideDialogueCustomizedPlayer.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MyHandIsAboutToGetFull"));
                }
            }

            if (playerData.HandFullWarningShowedInThisRun == false)
            {
                if (ReferenceSingleton<PlayerDiceManager>.Instance.GetDiceInHandAmount() == ReferenceSingleton<PlayerDiceManager>.Instance.HandLimit)
                {
                    playerData.HandFullWarningShowedInThisRun = true;
                    OnShowThenHideDialogueCustomizedPlayer.Raise(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MyHandIsFull"));
                }
            }
        }

        /// <summary>
        /// Public flags that EndOfBattleInitialize resets to false.
        /// </summary>
        public bool Boost;
        public bool LinkBoost;
        public bool RollingStars;
    }
}
