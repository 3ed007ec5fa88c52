/*
 * Shows the battle victory panel and runs its two exits: collecting rewards and going back to the
 * map, or moving on to Astrea's gate when there is no reward. Initialize decides which path
 * applies. With a reward, it takes a reward holder instance from PoolHandler, using the serialized
 * reward-to-prefab table and the map's current reward. Without one, it dims the nebula image and
 * shows only the continue button. Both paths register this panel with InputManager. OnGoToMap
 * fades out and then hands the reward holder and the panel back to the pool. GoToAstreasGate runs
 * a chain of callbacks: hide the HUD, fade in an overlay, wait, spawn the gate, wait three frames,
 * then fade the overlay out.
 */
using DemiLib;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class BattleVictoryPanel : MonoBehaviour
    {
        [Header("Reward Holder")]
        [SerializeField] BattleVictoryPanelRewardHolder[] battleVictoryPanelRewardHolders;
        
        [Header("Components")]
        [SerializeField] MapHandler mapHandler;
        [SerializeField] Transform rewardHolderHolder;
        [SerializeField] FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] GameObject collectRewardsButton;
        [SerializeField] CameraReference mainCameraReference;
        [SerializeField] Canvas canvas;
        
        [Header("Ground Zero Boss Victory Without Rewards")]
        [SerializeField] GameObject continueButton;
        /// <summary>
        /// Alpha applied to nebulosaImage only on the no-reward path of Initialize.
        /// </summary>
        [SerializeField] float noRewardNebulaAlpha;
        [SerializeField] GameObject astreasGatePrefab;
        [SerializeField] Image nebulosaImage;
        [SerializeField] FadeCanvasGroup transitionToAstreasGateFadeCanvasGroup;
        [SerializeField] GalreNia.Events.BoolEvent OnToggleUpperHUDFade;
        /// <summary>
        /// Delay passed to Invoke between the end of the overlay fade-in and the instantiation of
        /// the gate prefab.
        /// </summary>
        [SerializeField] float delayToFadeOutToGate;

        /// <summary>
        /// Assigned only on the reward path of Initialize. OnGoToMap hands whatever this holds to
        /// PoolHandler.StoreObject.
        /// </summary>
        GameObject rewardHolder;
        /// <summary>
        /// The button Initialize activated: continueButton without rewards, collectRewardsButton
        /// with them.
        /// </summary>
        GameObject currentButton;

        public GameObject RewardHolder => rewardHolder;
        public GameObject CurrentButton => currentButton;

        public void OnGoToMap()
        {
            // Both objects go to the pool inside the fade-out callback, so the panel stays visible
            // until the fade has finished.
            fadeCanvasGroup.OnFadeWithAction(false, () =>
            {
                PoolHandler.Instance.StoreObject(rewardHolder);
                PoolHandler.Instance.StoreObject(gameObject);
            });
        }

        public void OnFadeVictoryPanel(bool value)
        {
            fadeCanvasGroup.Fade(value);
        }
        
        void Awake()
        {
            // Canvas.worldCamera is the camera a Screen Space - Camera or world-space canvas
            // renders and raycasts with. It is taken from the shared CameraReference before any
            // Initialize call.
            canvas.worldCamera = mainCameraReference.value;
        }

        public void Initialize(bool noReward)
        {
            // The two buttons are driven by opposite values, so exactly one of them is active.
            continueButton.SetActive(noReward);
            collectRewardsButton.SetActive(!noReward);

            if (noReward)
            {
                currentButton = continueButton;

                nebulosaImage.SetAlpha(noRewardNebulaAlpha);
                
                InputManager.Instance.InitializeBattleVictory(this, false);
            }
            else
            {
                // The prefab's name is used as the pool key. This requires the table to have an
                // entry for mapHandler.CurrentReward, because the name is read from the lookup
                // result directly.
                rewardHolder = PoolHandler.Instance.GetObject(GetRewardHolderPrefab(mapHandler.CurrentReward).name, rewardHolderHolder);

                currentButton = collectRewardsButton;
                
                InputManager.Instance.InitializeBattleVictory(this, true);
            }

        }

       
        GameObject GetRewardHolderPrefab(ClearingReward clearingReward)
        {
            // Linear scan that returns on the first match. A reward with no entry falls through to
            // null.
            for (int i = 0; i < battleVictoryPanelRewardHolders.Length; i++)
            {

                if (battleVictoryPanelRewardHolders[i].clearingReward == clearingReward)
                    return battleVictoryPanelRewardHolders[i].rewardHolderPrefab;
            }

            return null;
        }

        public void ContinueButtonPressed()
        {
            // The continue button is only shown on the no-reward path, so the gate transition is
            // always started with noReward true.
            GoToAstreasGate(true);
        }


        public void GoToAstreasGate(bool noReward)
        {
            OnToggleUpperHUDFade.Raise(false);

            // The overlay is enabled before it fades in, and it is disabled again in the fade-out
            // callbacks below.
            transitionToAstreasGateFadeCanvasGroup.gameObject.SetActive(true);

            transitionToAstreasGateFadeCanvasGroup.Fade(true, () =>
                                                        this.Invoke(delayToFadeOutToGate, () =>
                                                         {
                                                             Instantiate(astreasGatePrefab);

                                                            // The new gate instance gets three frames before the
                                                            // overlay begins to fade out.
                                                            this.InvokeAfterMultipleFrames(3, () =>
                                                            {
                                                                // Without rewards, the victory panel fades out
                                                                // alongside the overlay, and the overlay object is
                                                                // disabled when the panel's fade ends. With rewards,
                                                                // the panel is left as it is and the overlay
                                                                // disables itself when its own fade ends.
                                                                if (noReward)
                                                                {
                                                                    fadeCanvasGroup.Fade(false,()=>
                                                                    {
                                                                        transitionToAstreasGateFadeCanvasGroup.gameObject.SetActive(false);
                                                                    });
                                                                    transitionToAstreasGateFadeCanvasGroup.Fade(false);
                                                                    return;
                                                                }

                                                                transitionToAstreasGateFadeCanvasGroup.Fade(false, () =>
                                                                {
                                                                    transitionToAstreasGateFadeCanvasGroup.gameObject.SetActive(false);
                                                                });
                                                            });

                                                         }));
        }

        /// <summary>
        /// Serializable so entries can be edited as elements of the battleVictoryPanelRewardHolders
        /// array in the inspector.
        /// </summary>
        [System.Serializable]
        public class BattleVictoryPanelRewardHolder
        {
            public ClearingReward clearingReward;
            public GameObject rewardHolderPrefab;
        }
    }
}
