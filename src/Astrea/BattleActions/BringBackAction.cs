/*
 * Handles the player's pick from the search panel of SearchDiceOnPoolAction. It hides the panel,
 * moves one copy of the chosen die from the searched pool into the player's dice inventory, and
 * plays a receive animation toward the draw pool that starts at the discard pool button. After a
 * fixed wait it returns the game to the choose-action state.
 */
namespace Astrea.BattleActions
{
    using GalreNia;
    using UnityEngine;
    using System.Collections;
    using Astrea.CompendiumElements;
    using Astrea.OmenElements;
    using GalreNia.Events;
    using Astrea.EnvironmentElements;
    using Astrea.GameElements;

    [CreateAssetMenu(fileName = "BringBackAction", menuName = "Data/Battle/Battle Actions/Orion/BringBack Action")]
    public class BringBackAction : SearchDiceOnPoolAction
    { 
        [Header("BringBackAction Specifics")] 
        [SerializeField] private PlayerDiceInventoryData playerDicePool;
        [SerializeField] private GalreNia.Variables.TransformReference discardPoolButtonTransformReference;

        [Header("Receive Dice Animation")]
        [SerializeField] private GameObject receiveDiceAnimationPrefab;

        // DiceChosen occurs after the player chooses a dice from the search panel. 
        public override void DiceChosen(Dice dice)
        {
            this.OnHideSearchDiceOnPoolCanvas.Raise();
            // The move runs on the CoroutineHandler singleton, because this action is an asset and
            // cannot start coroutines itself.
            ReferenceSingleton<CoroutineHandler>.Instance.Run(SendDiceToBagAnimation(dice));
        }

        private IEnumerator SendDiceToBagAnimation(Dice dice)
        {
            ReceiveDiceAnimation receiveDiceAnimation;

            receiveDiceAnimation = ReferenceSingleton<PoolHandler>.Instance.GetObject(this.receiveDiceAnimationPrefab.name, this.discardPoolButtonTransformReference.value.position).GetComponent<ReceiveDiceAnimation>();
           
            // The inventory gains the die before the animation is set up with that same inventory.
            // One copy leaves the searched pool only afterwards, and the amount is 1 at each step.
            this.playerDicePool.IncreaseDiceAmount(dice, 1);
            receiveDiceAnimation.Initialize(BagEnum.DrawPool, dice, this.playerDicePool, 1, false, CompendiumItemState.Discovered);
            receiveDiceAnimation.StartAnimation();
            poolToChooseFrom.DecreaseDiceAmount(dice, 1, true);

            // Control returns to choose-action only after 0.65 seconds, even though the data has
            // already moved.
            yield return new WaitForSeconds(0.65f);

            ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
        }
    }
}
