/*
 * Map node asset that hands off to a location picked at random from its array. GetLocation and
 * GetNodeData each roll on their own, so they may pick different entries.
 */
using UnityEngine;
using System;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RandomLocation", menuName = "Data/Map/Random Location")]
    public class RandomLocation : Location
    {
        [Header("Locations")]
        [SerializeField] Location[] locations;
        public Location[] Locations => locations;

        public Location GetLocation()
        {
            return ArrayExtensions.PickRandom<Location>(locations);
        }

        public override NodeData GetNodeData()
        {
            return ArrayExtensions.PickRandom<Location>(locations).GetNodeData();
        }
    }
}
