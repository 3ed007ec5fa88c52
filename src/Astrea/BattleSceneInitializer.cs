/*
 * Drives scene start-up. Start prepares run modifiers, then either resets assets for a new run or
 * repopulates the map for a continued one, and then resets shared ScriptableObject state. Once the
 * localization table is loaded, OnLocalizedTableLoaded waits two frames and starts a coroutine
 * that initializes the runes panel, the omens panel, the player stats and the companions, with
 * three end-of-frame waits between stages. It finishes by restoring the saved position: it either
 * re-enters the saved battle, choosing Astrea's phase for her heart boss, or switches to the map
 * state.
 */
using System;
using System.Collections;
using Astrea.BattleActions;
using Astrea.GameStates;
using Astrea.RunModifiers;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Random = UnityEngine.Random;

namespace Astrea
{
    public class BattleSceneInitializer : MonoBehaviour
    {
        [Header("Save System")] 
        [SerializeField] private SaveSystem saveSystem;
        
        [Header("Player")]
        [SerializeField] private GalreNia.Variables.GameObjectReference runesPanelGameObjectReference;
        [SerializeField] private GalreNia.Variables.GameObjectReference playerGameObjectReference;
        
        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializeOmensPanel;
        [SerializeField] private VoidEvent OnInitializeCompanions;
        [SerializeField] private VoidEvent OnInitializeScenario;
        [SerializeField] private VoidEvent OnBattleSceneInitializedOnBattle;
        
        [Header("Resettable SOs")]
        [SerializeField] private MouseOverDetection mouseOverDetection;
        [SerializeField] private OnMouseOverChooseActionStateShowUnitName onMouseOverChooseActionStateShowUnitName;
        [SerializeField] private OnMouseOverChooseTarget[] onMouseOverChooseTargets;
        [SerializeField] private OnMouseOverChooseSelfTarget onMouseOverChooseSelfTarget;
        [SerializeField] private OnMouseOverNoTargetSelectionAction[] onMouseOverNoTargetSelectionActions;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private PlayerDiceInventoryData playerDicePool;
        [SerializeField] private PlayerDiceInventoryData playerDiscardPool;
        [SerializeField] private PlayerDiceInventoryData playerDrawPool;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private PlayerDiceHolder playerDiceHolder;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        [Header("Astrea")]
        [SerializeField] private VoidEvent OnChangeToAstreaSecondPhaseScenario;
        [SerializeField] private VoidEvent OnChangeToAstreaFirstPhaseScenario; 
        [SerializeField] private OmniSoulEffect omniSoulEffect;
        
        void Start()
        {
            //Initialize run modifiers
            ReferenceSingleton<RunModifiersManager>.Instance.InitializeRunModifiers();
            
            // A new run resets assets to their default state and checks the tutorial; a continued
            // run repopulates the map instead.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsNewRun)
            {
                ReferenceSingleton<AssetsReference>.Instance.GameController.ResetAssetsToDefaultState();
                ReferenceSingleton<AssetsReference>.Instance.GameController.CheckTutorial();
            }
            else
            {
                mapHandler.PopulateMap();
            }
            
            // Runs after the new-run/continue branch and before any scene initialization, so the
            // coroutine below sees freshly reset mouse-over, player, dice, companion and
            // game-state objects.
            ResetSOs();
            
            
            // If the table is not loaded yet, nothing more starts here; initialization begins only
            // when OnLocalizedTableLoaded runs.
            if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
            {
                OnLocalizedTableLoaded();
            }
            
        }

        /// <summary>
        /// Calls OnReset on every listed asset; the two arrays are reset element by element, and an
        /// empty array resets nothing.
        /// </summary>
        private void ResetSOs()
        {
            onMouseOverChooseActionStateShowUnitName.OnReset();
            mouseOverDetection.OnReset();
            
            for (int i = 0; i < onMouseOverChooseTargets.Length; i++)
            {
                onMouseOverChooseTargets[i].OnReset();
            }
            
            onMouseOverChooseSelfTarget.OnReset();
            
            for (int i = 0; i < onMouseOverNoTargetSelectionActions.Length; i++)
            {
                onMouseOverNoTargetSelectionActions[i].OnReset();
            }
            
            playerData.OnReset();
            playerDicePool.OnReset();
            playerDrawPool.OnReset();
            playerDiscardPool.OnReset();
            currentCompanions.OnReset();
            playerDiceHolder.OnReset();
            currentCorruptedAnimals.OnReset();
            
            ReferenceSingleton<GameStateManager>.Instance.ResetGameStateSOs();
        }

        /// <summary>
        /// Stages run in a fixed order: runes panel, omens panel, player corruption stats and
        /// effects plus companions, then the dice draw amount. There are three end-of-frame yields
        /// between stages, and the saved state loads last.
        /// </summary>
        IEnumerator InitializeScene()
        {
            
            runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Initialize(null);
            
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            
            OnInitializeOmensPanel.Raise();
            
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            playerGameObjectReference.value.GetComponent<PlayerCorruptionStats>().Initialize();
            playerGameObjectReference.value.GetComponent<PlayerEffects>().Initialize();
            OnInitializeCompanions.Raise();
            
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            
            // Called only after the omens panel and companion events have been raised.
            playerDiceHolder.GetDrawDiceAmountWithOmensModifiers();
            
            LoadSceneCurrentState();
        }
        
        /// <summary>
        /// Branches on the save system: a mid-battle save rebuilds the battle scene, and anything
        /// else drops into the map state.
        /// </summary>
        void LoadSceneCurrentState()
        {
            if (saveSystem.IsOnBattle())
            {
                mapHandler.SetBattleScene();
                
                OnInitializeScenario.Raise();

                OnBattleSceneInitializedOnBattle.Raise();

                // Only a boss battle at Astrea's heart picks a phase. If the first phase was
                // already defeated, it raises the second-phase scenario and forces the corrupted
                // animals; otherwise it raises the first-phase scenario.
                if (mapHandler.IsOnAstreasHeart && mapHandler.BossBattle)
                {
                    if (playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
                    {
                        OnChangeToAstreaSecondPhaseScenario.Raise();
                        omniSoulEffect.SetForcedCurrentBattleCorruptedAnimalsToAstreaSecondPhase();
                    }
                    else
                    {
                        OnChangeToAstreaFirstPhaseScenario.Raise();
                    }
                }
                
                // The continue flag is set before SetupScene is called on the map's current battle
                // scene setup.
                ReferenceSingleton<BattleHandler>.Instance.SetInitializingBattleFromContinue(true);
                mapHandler.CurrentBattleSceneSetup.SetupScene();
            }
            else
            {
                var gameState = ReferenceSingleton<GameStateManager>.Instance;
                gameState.SetState(gameState.MapState, false, false);
            }

            
        }
        
        public void OnLocalizedTableLoaded()
        {
            // Waits two frames, then starts InitializeScene as a coroutine on this component.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 2, () =>
            {
                StartCoroutine(InitializeScene());
            });
        }
    }
}
