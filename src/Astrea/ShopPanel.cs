/*
 * Base shop panel that a shop reward takes from the pool. Initialize marks the panel initialized
 * and registers a callback for leaving the last shop node. It then seeds Unity's random generator
 * from the map, so the same map position gives the same random sequence, fills the fixed items,
 * stores the random state for subclasses and fades the panel in. Leaving the node sends analytics
 * if the player agreed, saves the run and clears the flag. Closing the panel fades it out and
 * returns it to the pool, and shuffling is left empty for subclasses.
 */
using GalreNia.Variables;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Astrea
{
	public class ShopPanel : MonoBehaviour
    {
        [Header("Fixed Shop Items")]
        [SerializeField] private FixedShopItem[] fixedShopItems;

        [SerializeField] private Transform shuffleButtonTransform;
        [SerializeField] private ShopItemInstance shuffleShopItemInstance;

        [SerializeField] private ZoomableInstance leaveButtonZoomableInstance;
        [SerializeField] private ZoomableInstance confirmButtonZoomableInstance;

        [Header("Components")]
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private TextMeshProUGUI shopNameText;
        [SerializeField] private Canvas canvas;
        [SerializeField] private CameraReference mainCameraReference;

        [Header("Save System")]
        [SerializeField] protected SaveSystem saveSystem;

        [Header("Map Handler")]
        [SerializeField] protected MapHandler mapHandler;

        protected GenericShop genericShop;
        protected bool initialized;

        protected Random.State currentRandomState;

        public FixedShopItem[] FixedShopItems => fixedShopItems;

        public Transform ShuffleButtonTransform => shuffleButtonTransform;
        public ShopItemInstance ShuffleShopItemInstance => shuffleShopItemInstance;

        public ZoomableInstance LeaveButtonZoomableInstance => leaveButtonZoomableInstance;
        public ZoomableInstance ConfirmButtonZoomableInstance => confirmButtonZoomableInstance;

        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;

        private void Start()
        {
            // Start runs once per object, so a panel reused from the pool keeps the camera
            // assigned the first time.
            canvas.worldCamera = mainCameraReference.value;
        }

        public virtual void Initialize(GenericShop genericShop)
        {
            initialized = true;
            // This callback runs when the last shop node is left, not when the panel closes.
            mapHandler.AddOnLastShopNodeExit(() =>
            {
                ShopVisitedAnalytics();
                saveSystem.SaveDiceInventoryCompanionOmenPlayerRun();
                saveSystem.SaveOnBattle(false);
                initialized = false;
            });

            this.genericShop = genericShop;

            // Generate Random Seed
            RandomUtilities.SetUnityEngineRandomInitStateSeed(mapHandler.GetSeedWithCurrentMapPlayerTracker());

            LayoutRebuilder.ForceRebuildLayoutImmediate(shopNameText.rectTransform);

            PopulateFixedShopItems();
            // Captured after the fixed items are filled, so any random draws they made are already
            // consumed, and subclasses can continue from this point.
            currentRandomState = Random.state;

            fadeCanvasGroup.Fade(true);
        }

        private void ShopVisitedAnalytics()
        {
            // Analytics are sent only when an agreement key exists and the stored agreement is
            // true.
            if (!saveSystem.HasAgreementSaveKey()) return;
            if (!saveSystem.LoadAgreement()) return;

            var eventName = "ShopVisited";

            var id = "";
            // Any panel that is neither a SentinelShopPanel nor a ForgeShopPanel, including this
            // base class, is reported as EpicShop.
            if (this is SentinelShopPanel)
            {
                id = "SentinelShop";
            }
            else if (this is ForgeShopPanel)
            {
                id = "ForgeShop";
            }
            else
            {
                id = "EpicShop";
            }

            var data = new System.Collections.Generic.Dictionary<string, object>
            {
                { "Character", mapHandler.PlayerData.CurrentCharacter.CharacterName},
                { "AreaIndex", mapHandler.CurrentAreaIndex},
                { "AreaLevelIndex", mapHandler.CurrentAreaLevelIndex},
                { "ShopName", id},
            };

            Unity.Services.Analytics.AnalyticsService.Instance.CustomData(eventName, data);

            // Sends the queued analytics events now instead of waiting for the service's own
            // upload.
            Unity.Services.Analytics.AnalyticsService.Instance.Flush();
            Debug.Log($"===== Star Shards Per Area Analytics Flushed =====");
        }

        protected virtual void PopulateFixedShopItems()
        {
            for (int i = 0; i < fixedShopItems.Length; i++)
            {
                // Pairs are set in the inspector, and each instance receives its own item.
                fixedShopItems[i].shopItemInstance.Initialize(fixedShopItems[i].shopItem);
            }
        }

        public virtual void OnShuffleRandomShopItems()
        {

        }

        public virtual void OnCloseShopButtonPressed()
        {
            // The panel returns to the pool only after the fade-out completes.
            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }
    }

    /// <summary>
    /// Inspector pairing of an item asset with the instance that displays it.
    /// </summary>
    [Serializable]
    public class FixedShopItem
    {
        public ShopItem shopItem;
        public ShopItemInstance shopItemInstance;
    }
}
