/*
 * Map node asset that picks an event at random by rarity tier and records each pick in a shared
 * repeated-events list, so later picks can skip names already used. GetNodeData calls
 * GetCustomEventSetup, which rolls a tier, then an event inside that tier, and puts the event's
 * name in the node data.
 */
using UnityEngine;
using System.Linq;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EventLocation", menuName = "Data/Map/Event Location")]
    public class EventLocation : Location
    {
        [Header("Repeated Events")]
        [SerializeField] RepeatedEventsList repeatedEventsList;

        [Header("Events")]
        [SerializeField] EventRarityDatas eventRarityDatas;
        public EventRarityDatas EventRarityDatas => eventRarityDatas;

        public override NodeData GetNodeData()
        {
            return new NodeData() { NodeEnum = NodeEnum.EVENT, Event = GetCustomEventSetup().name }; ;
        }

        public CustomEventSetup GetCustomEventSetup()
        {
            // The roll is 1 to 100, since the int upper bound is exclusive. With tier percentages
            // 60, 30, 10, a roll of 75 passes 60, reaches 90 and takes the second tier.
            int percentageRoll = Random.Range(1, 101);

            float total = 0;

            for (int i = 0; i < eventRarityDatas.EventRarityDataList.Length; i++)
            {
                total += eventRarityDatas.EventRarityDataList[i].AppearancePercentage;

                if (percentageRoll <= total)
                {
                    var avaliableEventSetups = eventRarityDatas.EventRarityDataList[i].CustomEventSetups.ToList();
                    int index = Random.Range(0, avaliableEventSetups.Count); // last value exclusive

                    // This drops already-spawned setups from a local copy and rerolls. Once a
                    // single setup remains, it is taken even if it was spawned before.
                    while (AlreadySpawned(avaliableEventSetups, index) && avaliableEventSetups.Count > 1)
                    {
                        avaliableEventSetups.RemoveAt(index);
                        index = Random.Range(0, avaliableEventSetups.Count); // last value exclusive
                    }

                    repeatedEventsList.data.value.Add(avaliableEventSetups[index].name);
                    return avaliableEventSetups[index];
                }
            }

            // This is reached only when the roll exceeds the sum of all tier percentages.
            return null;
        }

        bool AlreadySpawned(System.Collections.Generic.List<CustomEventSetup> customEventSetups, int pickedIndex)
        {
            return repeatedEventsList.data.value.Select(a => a).FirstOrDefault(a => a == customEventSetups[pickedIndex].name) != null;
        }
    }
}
