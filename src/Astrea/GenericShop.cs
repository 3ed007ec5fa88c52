/*
 * A reward asset that opens a shop. When claimed, it runs a coroutine on the shared coroutine
 * handler. The coroutine takes the scenario props from the pool and sets them up with this shop's
 * sprite, waits out the reward animation unless animations are disabled, and then takes the shop
 * panel from the pool and initializes it with this asset. The random item list and its amount are
 * exposed read-only.
 */
using UnityEngine;
using GalreNia.Events;
using System.Collections;
using FMODUnity;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GenericShop", menuName = "Data/Shop/GenericShop", order = 0)]
    public class GenericShop : Reward
	{
        /// <summary>
        /// Seconds waited before the panel appears. The longer value below, 5.1 against 4.8, is
        /// used when the map handler reports being on Astrea's Heart.
        /// </summary>
        private const float openShopDelay = 4.8f;
        private const float openShopDelayLevel4 = 5.1f;

        [Header("Shop Items")]
        [SerializeField] private ShopItem[] randomShopItems;
        [SerializeField] private int randomShopItemsAmount;

        [Header("Shop Prefab")]
        [SerializeField] private GameObject genericShopPrefab;
        [SerializeField] private VoidEvent OnOpenShopPanel;

        [SerializeField] private GameObject shopScenarioPropsPrefab;
        [SerializeField] private Sprite shopScenarioPropsSprite;

        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;

        public ShopItem[] RandomShopItems => randomShopItems;
        public int RandomShopItemsAmount => randomShopItemsAmount;

        public override void GetReward()
		{
            var coroutineHandler = ReferenceSingleton<GalreNia.CoroutineHandler>.Instance;
            // A ScriptableObject cannot start coroutines itself, so the coroutine runs on the
            // singleton handler.
            coroutineHandler.Run(SpawnShopCoroutine());
        }

        private IEnumerator SpawnShopCoroutine()
        {
            // Both the props and the panel are requested from the pool by their prefab names.
            var scenarioProps = ReferenceSingleton<PoolHandler>.Instance.GetObject(shopScenarioPropsPrefab.name).GetComponent<ShopScenarioProps>();
            scenarioProps.Initialize(shopScenarioPropsSprite);

            // With reward animations disabled there is no wait, and the panel opens in the same
            // frame as the props.
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                yield return new WaitForSeconds(mapHandler.IsOnAstreasHeart ? openShopDelayLevel4 : openShopDelay);
            }

            var shopPanel = ReferenceSingleton<PoolHandler>.Instance.GetObject(genericShopPrefab.name).GetComponent<ShopPanel>();
            // The panel receives this asset, so it can reach the shop's settings.
            shopPanel.Initialize(this);
        }
    }
}
