/*
 * Shared asset holding the names of events already picked, which EventLocation reads and appends
 * to. OnResetToStartRunState empties it, so no names are excluded after that.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RepeatedEventsList", menuName = "Data/Map/RepeatedEventsList")]
    public class RepeatedEventsList : ScriptableObject
    {
        public Data data;

        public void OnResetToStartRunState()
        {
            data.value.Clear();
        }

        [Serializable]
        public class Data
        {
            public List<string> value = new List<string>();
        }
    }
}
