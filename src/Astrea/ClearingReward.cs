/*
 * Defines one clearing's rewards as an asset, with rewardsCounter as a cursor into the reward
 * array. Callers grant the reward at the cursor with GetReward, move the cursor with Increase or
 * Decrease, and check how many are left with the IsAnyRewardLeft methods. Subclasses can return a
 * different array by overriding GetRewards, and can set up the pooled prop that
 * InstantiatePropPrefab fetches by overriding InitializePropPrefab. The counter is not saved with
 * the asset, and every user of the asset shares it.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ClearingReward", menuName = "Data/Rewards/ClearingReward", order = 0)]
    public class ClearingReward : ScriptableObject
    {
        [Header("Rewards")] 
        [SerializeField] private Reward[] rewards;
        [SerializeField] NodeViewData data;

        [Header("Prefab")]
        [SerializeField] protected bool enableRewardPropPrefab;
        [SerializeField, ShowIf(nameof(enableRewardPropPrefab))] private GameObject rewardPropPrefab;

        [SerializeField] private bool dontGoToBattleScene;
        [NonSerialized, ShowNonSerializedField] private int rewardsCounter;

        public Reward[] Rewards
        {
            // Goes through the virtual GetRewards, so every accessor here sees a subclass's array.
            get => GetRewards();
        }
        
        protected virtual Reward[] GetRewards()
        {
            return rewards;
        }

        public NodeViewData Data { get => data; }
        public bool DontGoToBattleScene { get => dontGoToBattleScene; }
        public int RewardsCounter { get => rewardsCounter; }
        
        public void InstantiatePropPrefab()
        {
            if (enableRewardPropPrefab)
            {
                GameObject rewardPropGameObject = 
                    ReferenceSingleton<PoolHandler>.Instance.GetObject(rewardPropPrefab.name);
                InitializePropPrefab(rewardPropGameObject);
            }
        }

        protected virtual void InitializePropPrefab(GameObject rewardPropGameObject)
        {
        }

        public void ResetRewardsCounter()
        {
            rewardsCounter = 0;
        }

        /// <summary>
        /// When the cursor has reached the end this returns false and also resets the cursor to 0,
        /// so a second call returns true. For example, with 3 rewards and the counter at 3 it
        /// returns false and the counter becomes 0.
        /// </summary>
        public bool IsAnyRewardLeft()
        {
            if (rewardsCounter == GetRewards().Length)
            {
                rewardsCounter = 0;
                return false;
            }
            return true;
        }
        
        public bool IsAnyRewardLeftWithoutResettingCounter()  // SAME AS ABOVE FUNCTION BUT DOESN'T RESET COUNTER
        {
            if (rewardsCounter == GetRewards().Length)
            {
                return false;
            }
            return true;
        }

        public void GetReward()
        {
            // Grants the reward at the cursor without moving it.
            GetRewards()[rewardsCounter].GetReward();
        }

        public void IncreaseRewardsCounter()
        {
            rewardsCounter++;
        }
        
        public void DecreaseRewardsCounter()
        {
            rewardsCounter--;
        }
        
        public Reward GetNextReward()
        {
            // With 2 rewards and the counter at 2, this returns null.
            if (rewardsCounter > GetRewards().Length - 1)
            {
                return null;
            }
            return GetRewards()[rewardsCounter];
        }

        public Reward GetCurrentReward()
        {
            // Gives the same element as GetNextReward, but indexes directly, so a counter at or
            // past the end throws instead of returning null.
            return GetRewards()[rewardsCounter];
        }
        
        public Reward GetPreviousReward()
        {
            // Returns null when the counter is 0.
            if (rewardsCounter - 1 < 0)
            {
                return null;
            }
            return GetRewards()[rewardsCounter - 1];
        }
    }
}
