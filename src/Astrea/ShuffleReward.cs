/*
 * A reward whose only effect is raising the shuffle event. It grants nothing itself; whatever
 * listens to that event does the shuffling.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShuffleReward", menuName = "Data/Rewards/ShuffleReward", order = 0)]
    public class ShuffleReward : Reward
    {
        [Header("Event")]
        [SerializeField] private VoidEvent OnShuffleRandomShopItems;

        public override void GetReward()
        {
            OnShuffleRandomShopItems.Raise();
        }
    }
}
