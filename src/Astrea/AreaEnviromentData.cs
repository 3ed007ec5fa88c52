using FMODUnity;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The scenery of an area: the prefab spawned behind the battle, the localization ID of its
    /// name, and its map ambience and battle music.
    /// </summary>
    [CreateAssetMenu(fileName = "AreaEnviromentData", menuName = "Data/Map/AreaEnviromentData")]
    public class AreaEnviromentData : ScriptableObject
    {
        [Header("Enviroment")]
        public GameObject EnviromentPrefab;
        public string AreaName;

        [Header("Audio")]
        public bool EnableMapAmbienceEventReference;
        public EventReference MapAmbienceEventReference;
        public EventReference BattleEventReference;
        public EventReference BattleBossEventReference;
    }
}
