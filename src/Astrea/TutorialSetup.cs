/*
 * Prepares the battle scene for the tutorial. Before the base setup it installs a fake clearing
 * reward. It then spawns the tutorial handler, places a single enemy off to the side and soon
 * hides it, hands the turn manager a tutorial player turn, and a few frames later replaces the
 * player's dice bag with the tutorial dice. A second method refills the bag for the second battle.
 * Read-only properties expose the stronger enemy, the dice to draw, two specific dice and the
 * tutorial runes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GalreNia.Events;
using GalreNia.Variables;
using GalreNia;
using Astrea.BattleActions;

namespace Astrea
{
    /// <summary>
    /// Tutorial setup.
    /// </summary>
    [CreateAssetMenu(fileName = "TutorialSetup", menuName = "Data/BattleSceneSetups/TutorialSetup", order = 0)]
    public class TutorialSetup : BattleSceneSetup
    {
        [Header("Tutorial Handler")]
        [SerializeField] private GameObject tutorialHandlerPrefab = null;

        [Header("Tutorial Battle")]
        [SerializeField] private BattleCorruptedAnimals currentBattle = null;
        [SerializeField] private CorruptedAnimalData corruptedAntiquarianCorruptedAnimalData = null;
        [SerializeField] private VoidEvent OnPopulateEnemies = null;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals = null;
        [SerializeField] private TransformReference singleEnemyTransformReference = null;
        [SerializeField] private CorruptedAnimalData strongerCorruptedAntiquarian = null;
        [SerializeField] private PlayerTurnTutorial playerTurnTutorial = null;

        [Header("Tutorial Dice")]
        [SerializeField] private PlayerDiceInventoryData playerDiceBag = null;
        [SerializeField] private List<InventoryItem> tutorialDiceInventoryItems = new List<InventoryItem>();
        [SerializeField] private List<InventoryItem> tutorialDiceToDrawOnFirstTurnInventoryItems = new List<InventoryItem>();
        [SerializeField] private List<InventoryItem> tutorialDiceSecondBattleInventoryItems = new List<InventoryItem>();
        [SerializeField] private List<InventoryItem> tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems = new List<InventoryItem>();
        [SerializeField] private Dice nonCorruptTutorialDieForDrawFirstTurnSecondBattle = null;
        [SerializeField] private Dice areaCorruptTutorialDieForLastHandPositionSecondBattle = null;

        [Header("Tutorial Virtue")]
        [SerializeField] private Rune[] tutorialRunes = new Rune[0];

        [Header("Fake Reward")]
        [SerializeField] private ClearingReward tutorialFakeClearingReward = null;

        private Vector3 singleEnemyPosition => singleEnemyTransformReference.value.position;

        /// <summary>
        /// Sets up the scene.
        /// </summary>
        public override void SetupScene()
        {
            mapHandler.SetClearingReward(tutorialFakeClearingReward, false);

            base.SetupScene();

            Instantiate(tutorialHandlerPrefab);

            SetupCorruptedAntiquarian();
            // Started after the enemy setup; the dice are written only frames later, so the bag
            // keeps its earlier contents for the rest of this call.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(SetupSceneCoroutine());

            ReferenceSingleton<TurnManager>.Instance.SetPlayerTurnTutorial(playerTurnTutorial);
            playerTurnTutorial.skipPlayerStartTurn = true;
        }

        private IEnumerator SetupSceneCoroutine()
        {
            // Waits for three end-of-frame points, so the dice are written about three frames
            // after SetupScene returns.
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            
            SetupPlayerTutorialDice();
        }

        private void SetupCorruptedAntiquarian()
        {
            // Writes a one-entry enemy list before raising the populate event; the lines below
            // take the first active enemy, so they rely on the event having filled the active list
            // before Raise returns.
            currentBattle.CorruptedAnimals = new CorruptedAnimalData[] { corruptedAntiquarianCorruptedAnimalData };
            OnPopulateEnemies.Raise();

            Transform corruptedAntiquarianTransform = currentCorruptedAnimals.activeCorruptedAnimals.First().transform;
            corruptedAntiquarianTransform.position = singleEnemyPosition;
            // Offsets the enemy 10 units to the right of the single-enemy spot: a reference at
            // (2,0,0) puts it at (12,0,0).
            corruptedAntiquarianTransform.position += Vector3.right * 10;
            // Copies the final position onto the sprite control's skeleton transform as well,
            // keeping the two aligned.
            corruptedAntiquarianTransform.GetComponent<SpriteControl>().SkeletonTransform.position = corruptedAntiquarianTransform.position;

            // Hides the enemy half a second after placement rather than at once.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.5f, () =>
            {
                corruptedAntiquarianTransform.gameObject.SetActive(false);
            });
        }

        private void SetupPlayerTutorialDice()
        {
            // Clearing first leaves the bag holding only the tutorial dice, whatever it held
            // before.
            playerDiceBag.InventoryItems.Clear();
            for (int i = 0; i < tutorialDiceInventoryItems.Count; i++)
            {
                // Builds a new item from each entry's dice and amount, so the bag never holds the
                // configured list's own item objects.
                InventoryItem tutorialInventoryItem = new InventoryItem(tutorialDiceInventoryItems[i].dice, tutorialDiceInventoryItems[i].amount);
                playerDiceBag.InventoryItems.Add(tutorialInventoryItem);
            }
            // Only the first-battle setup refreshes the dice pool text; the second-battle method
            // below does not.
            playerDiceBag.UpdateDicePoolText();
        }

        public void SetupPlayerTutorialDiceSecondBattle()
        {
            // The same clear-and-rebuild as above, using the second battle's list.
            playerDiceBag.InventoryItems.Clear();
            for (int i = 0; i < tutorialDiceSecondBattleInventoryItems.Count; i++)
            {
                InventoryItem tutorialInventoryItem = new InventoryItem(tutorialDiceSecondBattleInventoryItems[i].dice, tutorialDiceSecondBattleInventoryItems[i].amount);
                playerDiceBag.InventoryItems.Add(tutorialInventoryItem);
            }
        }

        public CorruptedAnimalData StrongerCorruptedAntiquarian => strongerCorruptedAntiquarian;
        public List<InventoryItem> TutorialDiceToDrawOnFirstTurnInventoryItems => tutorialDiceToDrawOnFirstTurnInventoryItems;
        public List<InventoryItem> TutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems => tutorialDiceToDrawOnFirstTurnSecondBattleInventoryItems;
        public Dice NonCorruptTutorialDieForDrawFirstTurnSecondBattle => nonCorruptTutorialDieForDrawFirstTurnSecondBattle;
        public Dice AreaCorruptTutorialDieForLastHandPositionSecondBattle => areaCorruptTutorialDieForLastHandPositionSecondBattle;
        public Rune[] TutorialRunes => tutorialRunes;
    }
}
