using System.Collections;
using System.Collections.Generic;
using Astrea;
using FMODUnity;
using GalreNia.Variables;
using UnityEngine;

namespace Pririria
{
    /// <summary>
    /// Gives a list of reward dice to the player's dice one after another, each flying from the
    /// reward spot to the dice pool button, then hands the game back to the end of battle state.
    /// </summary>
    [CreateAssetMenu(fileName = "GainDiceAnimation", menuName = "Data/Rewards/GainDiceAnimation", order = 0)]
    public class GainDiceAnimation : ScriptableObject
    {
        [Header("Receive Dice Animation")]
        [SerializeField] private GameObject receiveDiceAnimationPrefab;
        [SerializeField] private TransformReference spawnTransformReference;

        [Header("Timing")]
        [SerializeField] private float delayBetweenDice = 0.2f;
        [SerializeField] private float delayAfterLastDice = 0.8f;

        [Header("SFX")]
        [SerializeField] private EventReference gainDiceSFX;

        public IEnumerator GetRewards(List<Dice> diceToGet, PlayerDiceInventoryData playerAllDice)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            bool disableRewardsAnimation = ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation;

            for (int i = 0; i < diceToGet.Count; i++)
            {
                // The die is in the pool before its animation starts, so the reward is kept even if
                // the animation is cut short.
                playerAllDice.IncreaseDiceAmount(diceToGet[i], 1);

                if (disableRewardsAnimation)
                {
                    continue;
                }

                Vector3 spawnPosition = spawnTransformReference != null && spawnTransformReference.value != null ? spawnTransformReference.value.position : Vector3.zero;
                ReceiveDiceAnimation receiveDiceAnimation = ReferenceSingleton<PoolHandler>.Instance.GetObject(receiveDiceAnimationPrefab.name, spawnPosition).GetComponent<ReceiveDiceAnimation>();
                receiveDiceAnimation.Initialize(BagEnum.DicePool, diceToGet[i], playerAllDice, 1, true, CompendiumItemState.Discovered);
                receiveDiceAnimation.StartAnimation(false);
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainDiceSFX);

                yield return new WaitForSeconds(delayBetweenDice);
            }

            if (!disableRewardsAnimation)
            {
                yield return new WaitForSeconds(delayAfterLastDice);
            }

            ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
        }
    }
}
