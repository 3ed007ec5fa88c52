/*
 * Spawns the environment prefab for the map's current area and sends out its localized area name.
 * An area is rebuilt only when it differs from the last one spawned. The name waits for the
 * localization table if the table is not loaded yet.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea
{
    public class EnviromentInitializer : MonoBehaviour
    {
        [Header("Map Handler")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private StringEvent OnAreaTextChange;
        [Header("Debug")]
        [SerializeField] private AreaEnviromentData[] areaEnviromentDatas;
        private GameObject environmentGameObject;

        #region Public Functions

        #region Initialize Scenario
        /// <summary>
        /// The stored index starts at -1, so the first call always spawns. Later calls for the same
        /// area do nothing. If localization is not ready, OnLocalizedTableLoaded sends the name
        /// instead.
        /// </summary>
        public void OnInitializeScenario()
        {
            if (spawnedGameObjectAreaIndex != mapHandler.CurrentAreaIndex)
            {
                spawnedGameObjectAreaIndex = mapHandler.CurrentAreaIndex;

                if (environmentGameObject != null)
                    Destroy(environmentGameObject);

                environmentGameObject = Instantiate(mapHandler.CurrentArea.AreaEnviromentData.EnviromentPrefab);

                if(ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
                    UpdateAreaText();
            }
        }
        
        private void UpdateAreaText()
        {
            var areaText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(mapHandler.CurrentArea.AreaEnviromentData.AreaName);
            OnAreaTextChange.Raise(areaText);
        }
        #endregion

        #region Debug Functions
        /// <summary>
        /// Debug swap by index into areaEnviromentDatas. It does not change
        /// spawnedGameObjectAreaIndex or the area text.
        /// </summary>
        public void OnChangeAreaDebug(int areaIndex)
        {
            Destroy(environmentGameObject);
            environmentGameObject = Instantiate(areaEnviromentDatas[areaIndex].EnviromentPrefab);
        }
        #endregion

        #region Localization Table Load 
        public void OnLocalizedTableLoaded()
        {
            UpdateAreaText();
        }
        #endregion
        
        #endregion

        #region Variables

        /// <summary>
        /// Index of the area whose environment is currently spawned; -1 means none yet.
        /// </summary>
        int spawnedGameObjectAreaIndex = -1;

        #endregion
    }
}
