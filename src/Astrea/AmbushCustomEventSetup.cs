/*
 * Sets up an ambush: it gives the map handler the ambush reward, switches its battle-scene setup
 * to battle, and instantiates the ambush battle scene.
 */
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AmbushCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/AmbushCustomEventSetup", order = 0)]
    public class AmbushCustomEventSetup : CustomEventSetup
    {
        
        [Header("Battle Setup")]
        [SerializeField] private BattleSetup battleSetup;
        [SerializeField] private ClearingReward ambushBattleReward;
        [SerializeField] private MapHandler mapHandler;

        [SerializeField] private NodeEnum nodeEnum;
        
        public NodeEnum NodeEnum => nodeEnum;

        public override void SetupScene()
        {
            // Base SetupScene is not called, so only these three steps run, in this order.
            mapHandler.SetClearingReward(ambushBattleReward, false);
            mapHandler.SetBattleSceneSetupToBattle();
            battleSetup.InstantiateAmbushBattleScene();
            
            
        }
    }
}
