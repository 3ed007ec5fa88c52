using System;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The event pool of an event location, split by rarity. Each tier's appearance percentages
    /// add up along the list; a roll of 1 to 100 picks the first tier whose running total reaches
    /// it.
    /// </summary>
    [CreateAssetMenu(fileName = "EventRarityDatas", menuName = "Data/Map/Event Rarity Datas")]
    public class EventRarityDatas : ScriptableObject
    {
        [SerializeField] private EventRarityData[] eventRarityDataList = new EventRarityData[0];

        public EventRarityData[] EventRarityDataList => eventRarityDataList;
    }

    [Serializable]
    public class EventRarityData
    {
        public EventRarityEnum EventRarity;
        public float AppearancePercentage;
        public CustomEventSetup[] CustomEventSetups = new CustomEventSetup[0];
    }
}
