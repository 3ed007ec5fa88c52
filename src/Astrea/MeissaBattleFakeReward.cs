/*
 * Claiming this reward grants nothing directly: it switches the game state to the player reward
 * state and raises the event telling listeners the Meissa battle has ended.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MeissaBattleFakeReward", menuName = "Data/Rewards/MeissaBattleFakeReward")]
    public class MeissaBattleFakeReward : Reward
    {
        [Header("Battle Ended Event")]
        [SerializeField] VoidEvent OnMeissaBattleEnded;

        public override void GetReward()
        {
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

            OnMeissaBattleEnded.Raise();
        }
    }
}
