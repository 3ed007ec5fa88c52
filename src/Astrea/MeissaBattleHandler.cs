/*
 * Scripts the Meissa battle event from scene start until the return to the map. Start spawns Saiph
 * and the corrupted Antiquarian to the right of their slots, hides them, slides Saiph in and opens
 * the dialogue. The public methods are then called at the end of each dialogue sequence or by the
 * option buttons, and each advances one step. Shared state is the two enemy transforms cached in
 * Start, the playerPurifiedMeissa flag that OnMeissaBattleEnded reads, and dialogueInputCanvas,
 * which is enabled to block input and disabled whenever the player must act. The steps run: first
 * dialogue, Antiquarian entrance, help-or-leave choice, battle or leave dialogue, then one of
 * three closing methods.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Events;
using GalreNia.Variables;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class MeissaBattleHandler : MonoBehaviour
    {
        [Header("Antiquarian Screaming Shake")]
        [SerializeField] float shakePower = 0.2f;
        [SerializeField] float shakeDuration = 1.3f;
        /// <summary>
        /// Seconds waited after the leave dialogue ends before the map handler's clearing reward is
        /// cleared.
        /// </summary>
        [SerializeField] float delayToGoToMapLeaveButton = 0.35f;

        [SerializeField] FloatFloatEvent OnScreenShake;

        [Header("Player Dialogue Box with Options")]
        [SerializeField] DialogueBox dialogueBox;

        /// <summary>
        /// Options shown in the dialogue box; all of them are switched off together once any choice
        /// is made.
        /// </summary>
        [SerializeField] EventButton[] eventButtons;
        public EventButton[] EventButtons => eventButtons;

        [Header("Enemies")]
        [SerializeField] BattleCorruptedAnimals currentBattle;

        /// <summary>
        /// Template enemy set copied into currentBattle at Start; Start reads Saiph from the first
        /// entry and the Antiquarian from the second.
        /// </summary>
        [SerializeField] BattleCorruptedAnimals meissaBattleBattleCorruptedAnimals;

        [SerializeField] VoidEvent OnPopulateEnemies;

        [SerializeField] CorruptedAnimalPositioningAnimation corruptedAnimalPositioningAnimation;

        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField] TransformReference firstEnemyTransformReference;
        [SerializeField] TransformReference secondEnemyTransformReference;

        [SerializeField] VoidEvent OnPlayBattleBGM;

        MaterialPropertyBlock mpb;

        Transform saiphTransform;
        Transform corruptedAntiquarianTransform;

        /// <summary>
        /// Set by OnMeissaPurifiedByPlayer and read by OnMeissaBattleEnded to choose between
        /// victory and map music.
        /// </summary>
        bool playerPurifiedMeissa = false;

        [Header("Purified Antiquarian")]
        [SerializeField] GameObject purifiedAntiquarianGameObject;
        /// <summary>
        /// Offset added to the corrupted Antiquarian's position when the purified version takes its
        /// place.
        /// </summary>
        [SerializeField] Vector3 purifiedAntiquarianPositionAdjustment;

        [Header("After Battle")]
        [SerializeField] Dialogue[] playerPurifiedMeissaVictoryDialogue;
        [SerializeField] Dialogue[] meissaOrSaiphPurifiedMeissaVictoryDialogue;
        [SerializeField] Dialogue[] playerLeaveDialogue;

        [SerializeField] ClearingReward meissaBattlePlayerPurifiedMeissaClearingReward;

        [SerializeField] MapHandler mapHandler;

        [SerializeField] VoidEvent OnPlayerVictory;
        [SerializeField] VoidEvent OnPlayMapBGM;

        [Header("Components")]
        [SerializeField] DialogueHandler dialogueHandler;

        [SerializeField] Canvas dialogueInputCanvas;

        [Header("SFX")]
        [SerializeField] EventReference antiquarianScreamingSFX;
        /// <summary>
        /// Enemies are populated through the event before the active list is read, so the indexes
        /// below depend on OnPopulateEnemies having filled currentCorruptedAnimals by the time it
        /// returns.
        /// </summary>
        private void Start()
        {
            OnPlayMapBGM.Raise();

            mpb = new MaterialPropertyBlock();

            BlockPlayerInput();

            //Populating Enemies (Saiph and Corrupted Antiquarian)
            currentBattle.CorruptedAnimals = meissaBattleBattleCorruptedAnimals.CorruptedAnimals.Duplicate();
            OnPopulateEnemies.Raise();

            //Corrupted Antiquarian Positioning
            corruptedAntiquarianTransform = currentCorruptedAnimals.activeCorruptedAnimals[1].transform; //Corrupted Antiquarian is always on the second position
            corruptedAntiquarianTransform.position = secondEnemyTransformReference.value.position;

            // Each enemy is moved ten units right of its slot, and its skeleton transform is moved
            // with it so the visual matches; the positioning animation later brings it in from
            // there.
            corruptedAntiquarianTransform.position += Vector3.right * 10;
            corruptedAntiquarianTransform.GetComponent<SpriteControl>().SkeletonTransform.position = corruptedAntiquarianTransform.position;

            //Corrupted Saiph Positioning
            saiphTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform; //Saiph is always on the first position
            saiphTransform.position = firstEnemyTransformReference.value.position;

            saiphTransform.position += Vector3.right * 10;
            var corruptedAnimalSpriteControl = saiphTransform.GetComponent<CorruptedAnimalSpriteControl>();
            corruptedAnimalSpriteControl.SetLightToBlue();
            corruptedAnimalSpriteControl.SkeletonTransform.position = saiphTransform.position;

            //Sets up the battle state
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 10, () =>
            {
                corruptedAntiquarianTransform.gameObject.SetActive(false);
                saiphTransform.gameObject.SetActive(false);

                corruptedAnimalPositioningAnimation.PositioningAnimation(saiphTransform, firstEnemyTransformReference.value.position, () =>
                {
                    dialogueHandler.UnlockAndPlayNextDialogue();
                });
            });
        }
        /// <summary>
        /// Enabling this canvas is what blocks player input; methods that hand control back to the
        /// player disable it.
        /// </summary>
        void BlockPlayerInput()
        {
            dialogueInputCanvas.enabled = true;
        }
        #region Dialogue Sequences
        /// <summary>
        /// Runs when the corrupted Antiquarian is purified. Saiph is defeated at once, the active
        /// enemy list is emptied, and the purified Antiquarian appears where the corrupted one
        /// stood.
        /// </summary>
        public void OnCorruptedAntiquarianPurified()
        {
            saiphTransform.GetComponent<CorruptedAnimalCorruptionStats>().InstantlyDefeatEnemy(true);
            currentCorruptedAnimals.ClearActiveCorruptedAnimals();

            purifiedAntiquarianGameObject.transform.position = corruptedAntiquarianTransform.position + purifiedAntiquarianPositionAdjustment;
            purifiedAntiquarianGameObject.SetActive(true);

            SkeletonAnimation purifiedAntiquarianSkeletonAnimation = purifiedAntiquarianGameObject.GetComponent<SkeletonAnimation>();

            //Making the player spend more time with the defeated Antiquarian
            purifiedAntiquarianSkeletonAnimation.state.SetAnimation(0, "Idle", true);
            purifiedAntiquarianSkeletonAnimation.state.GetCurrent(0).MixDuration = 2.4f;

            // Input stays blocked while the following dialogue plays.
            BlockPlayerInput();
        }

        /// <summary>
        /// Relies on OnMeissaPurifiedByPlayer having set the flag first. A player victory raises
        /// OnPlayerVictory; any other outcome only switches back to map music. Both cases continue
        /// the dialogue.
        /// </summary>
        public void OnMeissaBattleEnded()
        {
            if (playerPurifiedMeissa)
                OnPlayerVictory.Raise();
            else
                OnPlayMapBGM.Raise();

            dialogueHandler.UnlockAndPlayNextDialogue();
        }
        /// <summary>
        /// Swaps in the closing dialogue set and resets its indexes, so it must run before
        /// OnMeissaBattleEnded plays the next line.
        /// </summary>
        public void OnMeissaPurifiedByPlayer(bool value)
        {
            playerPurifiedMeissa = value;
            if (value)
                dialogueHandler.SetDialoguesAndResetIndexes(playerPurifiedMeissaVictoryDialogue);
            else
                dialogueHandler.SetDialoguesAndResetIndexes(meissaOrSaiphPurifiedMeissaVictoryDialogue);
        }
        /// <summary>
        /// Removes the handler once the map is entered, which ends the event.
        /// </summary>
        public void OnEnteredMap()
        {
            Destroy(gameObject);
        }
        #endregion
        #region First Dialogue Sequences
        public void FirstDialogueSequenceEnded()
        {
            CorruptedAntiquarianEnterSceneAnimation();
        }

        /// <summary>
        /// Slides the Antiquarian to the second slot. On arrival the next dialogue plays, together
        /// with the scream sound and a screen shake using shakePower and shakeDuration (0.2 and 1.3
        /// by default).
        /// </summary>
        void CorruptedAntiquarianEnterSceneAnimation()
        {
            corruptedAnimalPositioningAnimation.PositioningAnimation(corruptedAntiquarianTransform, secondEnemyTransformReference.value.position, () =>
            {
                dialogueHandler.UnlockAndPlayNextDialogue();


                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(antiquarianScreamingSFX);
                OnScreenShake.Raise(shakePower, shakeDuration);
            });
        }
        #endregion
        #region Second Dialogue Sequences
        /// <summary>
        /// Shows the choice box at the player's dialogue anchor with the localized MeissaBattle_D
        /// text and unblocks input. After 0.4 seconds it hands joystick control of the options to
        /// the input manager.
        /// </summary>
        public void SecondDialogueSequenceEnded()
        {
            var playerUnitDialogue = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitDialogue>();

            Vector3 dialoguePosition = playerUnitDialogue.DialogueBoxPosition.position;

            dialogueBox.transform.position = dialoguePosition;
            dialogueBox.gameObject.SetActive(true);

            dialogueBox.PopulateShowDialogueBox(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MeissaBattle_D"));
            playerUnitDialogue.PlayDialogueSFX();

            dialogueInputCanvas.enabled = false;

            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.4f, () =>
            {
                //Input Manager
                ReferenceSingleton<InputManager>.Instance.InitializeMeissaBattleHandlerJoystickInput(this);
            });
        }
        /// <summary>
        /// Shared by both choices: every option button is switched off, and the box is deactivated
        /// only after its hide animation calls back.
        /// </summary>
        void EventButtonPressed()
        {
            for (int i = 0; i < eventButtons.Length; i++)
            {
                eventButtons[i].ToggleButton(false);
            }

            dialogueBox.HideDialogueBox(() =>
            {
                dialogueBox.gameObject.SetActive(false);
            });
        }
        /// <summary>
        /// The fight choice: battle music starts, the battle is initialized, and the two enemies
        /// hidden since Start are shown again.
        /// </summary>
        public void HelpMeissaButtonPressed()
        {
            OnPlayBattleBGM.Raise();

            EventButtonPressed();

            ReferenceSingleton<BattleHandler>.Instance.InitializeBattle(false, true, true);

            corruptedAntiquarianTransform.gameObject.SetActive(true);
            saiphTransform.gameObject.SetActive(true);
        }
        /// <summary>
        /// The leave choice. The enemies are still inactive from Start on this path, so each is
        /// reactivated, stripped of effects without callbacks and of feedback actions, and returned
        /// to the pool before the list is cleared. The leave dialogue then starts from its first
        /// entry with input blocked.
        /// </summary>
        public void LeaveButtonPressed()
        {
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                currentCorruptedAnimals.activeCorruptedAnimals[i].SetActive(true);

                var corruptedAnimalEffects = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>();
                corruptedAnimalEffects.GetComponent<CorruptedAnimalEffects>().RemoveAllEffectWithoutCallbacks();
                corruptedAnimalEffects.GetComponent<CorruptedAnimalEffects>().ClearFeedbacksActionList();

                ReferenceSingleton<PoolHandler>.Instance.StoreObject(currentCorruptedAnimals.activeCorruptedAnimals[i]);
            }
            currentCorruptedAnimals.ClearActiveCorruptedAnimals();

            dialogueHandler.SetDialoguesAndResetIndexes(playerLeaveDialogue);
            dialogueHandler.UnlockAndPlayNextDialogue();

            EventButtonPressed();

            BlockPlayerInput();
        }
        #endregion
        #region Third Dialogue Sequences
        /// <summary>
        /// Closing step after the player purified Meissa: input is returned, the event counts as a
        /// battle victory, and the purified reward is reset and handed to the map handler.
        /// </summary>
        public void ThirdDialogueSequenceEndedPlayerPurifiedMeissa()
        {
            dialogueInputCanvas.enabled = false;

            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;

            meissaBattlePlayerPurifiedMeissaClearingReward.ResetRewardsCounter();
            mapHandler.SetClearingReward(meissaBattlePlayerPurifiedMeissaClearingReward, true);
        }
        /// <summary>
        /// Closing step when Meissa or Saiph purified her: the victory flag is set and the
        /// end-of-battle state is entered directly, with no clearing reward set here.
        /// </summary>
        public void ThirdDialogueSequenceEndedPlayerNonPurifiedMeissa()
        {
            dialogueInputCanvas.enabled = false;

            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.EventBattleVictory = true;

            ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
        }

        /// <summary>
        /// Closing step for the leave choice: the trip to the map skips its delays, and after
        /// delayToGoToMapLeaveButton (0.35 seconds by default) the map handler receives a null
        /// clearing reward.
        /// </summary>
        public void ThirdDialogueSequenceEndedLeaveButton()
        {
            ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.GoToMapCoroutineWithoutDelays = true;

            InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, delayToGoToMapLeaveButton, () =>
            {
                mapHandler.SetClearingReward(null, true);
            });
        }
        #endregion
    }
}
