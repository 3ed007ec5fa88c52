using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Scene setup of event nodes: the event picked for the node builds the scene.
    /// </summary>
    [CreateAssetMenu(fileName = "EventSetup", menuName = "Data/BattleSceneSetups/EventSetup", order = 0)]
    public class EventSetup : BattleSceneSetup
    {
        public override void SetupScene()
        {
            mapHandler.CurrentCustomEventSetup.SetupScene();
        }
    }
}
