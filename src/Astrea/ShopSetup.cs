/*
 * Scene setup for a shop node. After the base setup, it hides the turn counter, puts the game into
 * the player reward state and claims the map's current reward. Background music is raised only
 * outside Astrea's Heart.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenu(fileName = "ShopSetup", menuName = "Data/BattleSceneSetups/ShopSetup", order = 0)]
	public class ShopSetup : BattleSceneSetup
    {
        [SerializeField] private VoidEvent OnDisableTurnCounterText;

        public override void SetupScene()
        {
            base.SetupScene();

            OnDisableTurnCounterText.Raise();

            // The reward state is set before the reward is claimed.
            ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
            mapHandler.CurrentReward.GetReward();
        }

        public override void PlayBGM()
        {
            if (!mapHandler.IsOnAstreasHeart)
            {
                OnPlayBGM.Raise();
            }
        }
    }
}
