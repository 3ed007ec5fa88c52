using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Gives a starting effect to one of the player's sentinels. With a single sentinel it goes to
    /// that one at once; with more the choice is handed to the listeners of the event.
    /// </summary>
    [CreateAssetMenu(fileName = "CompanionStartingEffectReward", menuName = "Data/Rewards/CompanionStartingEffectReward", order = 0)]
    public class CompanionStartingEffectReward : Reward
    {
        [Header("Companion Starting Effect Reward")]
        [SerializeField] private StartingEffect startingEffect;
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Events")]
        [SerializeField] private StartingEffectEvent OnChooseSentinelToAddStartingEffect;
        [SerializeField] private VoidEvent OnSentinelStartingEffectAdded;

        public override void GetReward()
        {
            // Each grant gets its own copy, so later amount changes never touch the asset.
            StartingEffect startingEffectCopy = new StartingEffect(startingEffect.Effect, startingEffect.EffectAmount);

            if (currentCompanions.RuntimeCompanions.Count == 1)
            {
                currentCompanions.RuntimeCompanions[0].AddStartingEffect(startingEffectCopy);
                // Raised a frame later: the event action fades the events panel out right after
                // this, and the listeners bring it back.
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, OnSentinelStartingEffectAdded.Raise);
            }
            else if (currentCompanions.RuntimeCompanions.Count > 1)
            {
                OnChooseSentinelToAddStartingEffect.Raise(startingEffectCopy);
            }
        }
    }
}
