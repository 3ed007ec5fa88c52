using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// How one kind of map node looks: its icon and name, and the boss it stands for when it is a
    /// boss node. A view matches a node by node kind and, when matchName is set, by the node's
    /// event, reward or battle package name. The asset's name is what the map history records.
    /// </summary>
    [CreateAssetMenu(fileName = "NodeViewData", menuName = "Data/Map/NodeViewData")]
    public class NodeViewData : ScriptableObject
    {
        [Header("View")]
        [SerializeField] private Sprite icon;
        [SerializeField] private string buttonNameID;
        [SerializeField] private CorruptedAnimalData bossData;

        [Header("Matching")]
        [SerializeField] private NodeEnum nodeEnum;
        [SerializeField] private string matchName;

        public Sprite Icon => icon;
        public CorruptedAnimalData BossData => bossData;

        public string ButtonName
        {
            get
            {
                if (string.IsNullOrEmpty(buttonNameID))
                {
                    return bossData ? bossData.GetLocalizedName() : "";
                }

                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(buttonNameID);
            }
        }

        /// <summary>
        /// 2 for a view made for this very node, 1 for a view of its node kind only, 0 for no
        /// match.
        /// </summary>
        public int GetMatchScore(NodeData nodeData)
        {
            if (nodeData.NodeEnum != nodeEnum)
            {
                return 0;
            }

            if (string.IsNullOrEmpty(matchName))
            {
                return 1;
            }

            return matchName == nodeData.Event || matchName == nodeData.Reward || matchName == nodeData.BattlePackage ? 2 : 0;
        }
    }
}
