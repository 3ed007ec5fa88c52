/*
 * Runs the battle opening as a coroutine on the shared CoroutineHandler when this game state is
 * entered. It picks one of three intro paths: the first phase of the Astrea battle, an enemy with
 * a start-of-battle sound, or the default. Each path shows the battle start panel and applies the
 * battle speed, and most also start the music. It then initializes battle turns, plays every
 * enemy's effect feedbacks together and waits for the longest. It runs the start-of-battle omen
 * and run modifier actions one after another, and calls TurnManager.InitializeTurn last.
 */
using System.Collections;
using Astrea.RunModifiers;
using UnityEngine;
using GalreNia;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "InitializeBattleState", menuName = "Data/Battle/Game States/InitializeBattleState")]
    public class InitializeBattleState : GameStates.GameState
    {
        [Header("Omens")]
        [SerializeField] private StartBattleStartEndTurnOmensHandler startBattleStartEndTurnOmensHandler;

        [Header("Turn Panel")]

        [SerializeField] private VoidEvent OnShowBattleStartPanel;

        [Header("Enemies")]

        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private BattleCorruptedAnimals currentBattleCorruptedAnimals;
        [SerializeField] private FloatFloatEvent OnScreenShake;
        [SerializeField] private float startOfBattleScreenShakePower;
        [SerializeField] private float startOfBattleScreenShakeDuration;

        [Header("BGM")]

        [SerializeField] private VoidEvent OnPlayBossBattleBGM;
        [SerializeField] private VoidEvent OnPlayBattleBGM;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private PlayerData playerData;

        [Header("Screenshake And Sound")]

        [SerializeField] private SaveSystem saveSystem;

        public override void OnStartState()
        {
            base.OnStartState();

            // OnStartState returns right away; the opening plays out over the following seconds,
            // and the first turn is initialized only when the coroutine reaches its end.
            CoroutineHandler.Instance.Run(InitializeBattleCoroutine());
        }

        private IEnumerator InitializeBattleCoroutine()
        {
            CoroutineHandler coroutineHandler = CoroutineHandler.Instance;

            // This path raises no BGM event itself.
            if (BattleHandler.Instance.IsOnAstreaFirstPhaseBattle())
            {
                OnShowBattleStartPanel.Raise();

                GameplayHandler.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
            }
            else if (currentCorruptedAnimals.IsAnyEnemyWithStartOfBattleSFX())
            {
                // When SFX, screen shake and VFX are all off, the intro is reduced to the panel,
                // the music and a 0.4 s wait.
                if (!saveSystem.IsSFXEnabled() && !saveSystem.LoadScreenShake() && !VFXHandler.Instance.IsVFXEnabled())
                {
                    OnShowBattleStartPanel.Raise();

                    GameplayHandler.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();

                    if (mapHandler.BossBattle)
                    {
                        OnPlayBossBattleBGM.Raise();
                    }
                    else
                    {
                        OnPlayBattleBGM.Raise();
                    }

                    yield return new WaitForSeconds(0.4f);
                }
                else
                {
                    yield return new WaitForSeconds(0.5f);

                    currentCorruptedAnimals.IsAnyEnemyWithStartOfBattleSFXPlayIt();

                    // Only the first enemy's misc data is consulted for the start-of-battle VFX.
                    UnitsMiscData unitsMiscData = currentBattleCorruptedAnimals.CorruptedAnimals.First().UnitsMiscData;
                    if (unitsMiscData && VFXHandler.Instance.IsVFXEnabled() && unitsMiscData.EnableStartOfBattleVFX)
                    {
                        VFXHandler.Instance.GetVFX(unitsMiscData.StartOfBattleVFX, 5f);
                    }

                    // The 2 s wait that follows lets the sound, VFX and shake play before the
                    // panel and music appear.
                    OnScreenShake.Raise(startOfBattleScreenShakePower, startOfBattleScreenShakeDuration);

                    yield return new WaitForSeconds(2f);

                    OnShowBattleStartPanel.Raise();

                    GameplayHandler.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();

                    if (mapHandler.BossBattle)
                    {
                        OnPlayBossBattleBGM.Raise();
                    }
                    else
                    {
                        OnPlayBattleBGM.Raise();
                    }
                }
            }
            else
            {
                // On the heart area, a boss battle plays its music only once the first phase is
                // recorded as defeated; without that flag, no music is raised here. Elsewhere, the
                // tutorial setup also gets no battle music.
                if (mapHandler.IsOnAstreasHeart)
                {
                    if (mapHandler.BossBattle
                        && playerData.AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase)
                    {
                        OnPlayBossBattleBGM.Raise();
                    }
                    else if (!mapHandler.BossBattle)
                    {
                        OnPlayBattleBGM.Raise();
                    }
                }
                else if (mapHandler.BossBattle)
                {
                    OnPlayBossBattleBGM.Raise();
                }
                else if (!mapHandler.IsTutorialSetup)
                {
                    OnPlayBattleBGM.Raise();
                }

                OnShowBattleStartPanel.Raise();

                GameplayHandler.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();

                yield return new WaitForSeconds(0.4f);
            }

            // Battle turns are set up before any enemy effects play, while InitializeTurn at the
            // end comes only after all the waits below.
            TurnManager.Instance.InitializeTurnsBattle();
            var enemies = currentCorruptedAnimals.activeCorruptedAnimals;

            // This is the longest feedback time across all enemies, measured before any of them
            // start; for example, 0.8 s and 1.5 s give 1.5 s.
            float longestStartOfBattleEnemyInitializeEffectsDuration = 0;

            for (int i = 0; i < enemies.Count; i++)
            {
                float totalTimeEffectAnimationsOnEachEnemy = enemies[i]
                    .GetComponent<CorruptedAnimalEffects>().UnitFeedbackHandler.GetTotalTimeEffectFeedbacksAnimation();
                if (totalTimeEffectAnimationsOnEachEnemy > longestStartOfBattleEnemyInitializeEffectsDuration)
                {
                    longestStartOfBattleEnemyInitializeEffectsDuration = totalTimeEffectAnimationsOnEachEnemy;
                }
            }

            yield return new WaitForSeconds(1.2f);

            for (int i = 0; i < enemies.Count; i++)
            {
                var unitFeedbackHandler = enemies[i].GetComponent<CorruptedAnimalEffects>().UnitFeedbackHandler;
                // Feedbacks start on all enemies at once and are not awaited one by one; the wait
                // below covers them using the longest duration.
                coroutineHandler.Run(unitFeedbackHandler.FeedbacksCoroutine());
            }

            // With no feedback time, both waits are skipped. Otherwise the longest duration, for
            // example 1.5 s, is followed by an extra 0.6 s.
            if (longestStartOfBattleEnemyInitializeEffectsDuration > 0)
            {
                yield return new WaitForSeconds(longestStartOfBattleEnemyInitializeEffectsDuration);
                yield return new WaitForSeconds(0.6f);
            }

            // Omen actions finish before run modifier actions start, since each Run result is
            // yielded in turn.
            yield return coroutineHandler.Run(startBattleStartEndTurnOmensHandler.ActivateStartOfBattleOmenActions());

            yield return coroutineHandler.Run(RunModifiersManager.Instance.ActivateStartOfBattleRunModifierActions());

            yield return new WaitForSeconds(0.3f);

            TurnManager.Instance.InitializeTurn();
        }
    }
}
