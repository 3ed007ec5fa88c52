/*
 * A reward that offers a random choice of forge rewards. It creates the events panel once, keeps
 * it in a shared reference and reuses it afterwards. It then picks optionsAmount entries from
 * forgeDiceRewards and passes them to the panel under this reward's name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GalreNia.Variables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ForgeReward", menuName = "Data/Rewards/ForgeReward", order = 0)]
    public class ForgeReward : Reward
    {
        #region FORGE DICE REWARDS
        [Header("Forge Dice Rewards")]
        [SerializeField]
        private List<ForgeDiceReward> forgeDiceRewards;

        [SerializeField]
        private int optionsAmount;

        #endregion

        #region PANEL

        [Header("Events Panel")]
        [SerializeField]
        private GameObject eventsPanel;

        [SerializeField]
        private CameraReference mainCameraReference;

        [SerializeField]
        private GameObjectReference eventsPanelReference;
        #endregion
        
        public override void GetReward()
        {
            if (eventsPanelReference.value == null)
            {
                // The camera is assigned only when the panel is first created, so the panel keeps
                // the camera that was current at that time.
                eventsPanelReference.value = GameObject.Instantiate(eventsPanel);
                eventsPanelReference.value.GetComponent<Canvas>().worldCamera = mainCameraReference.value;
            }
            
            EventsPanel eventsPanelComponent = eventsPanelReference.value.GetComponent<EventsPanel>();
            string rewardName = RewardName;
            Reward[] rewards = forgeDiceRewards.PickRandom(optionsAmount).ToArray();
            eventsPanelComponent.Initialize(rewardName, rewards);
        }
    }
}
