using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Blessings tab of the compendium: every blessing of every character, each shown by a pooled
    /// blessing instance that gives its description on hover, under a title with the discovered
    /// count.
    /// </summary>
    public class BlessingsCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Canvas blessingsCanvasCanvas;
        [SerializeField] private Transform content;
        [SerializeField] private TextMeshProUGUI title;

        [Header("Prefab")]
        [SerializeField] private OmenInstance prefabOmenInstance;

        [Header("Blessings Data")]
        [SerializeField] private OmensListsList omensListsList;

        private readonly List<OmenInstance> omenInstances = new List<OmenInstance>();

        public void Initialize()
        {
            PopulateBlessings();
            SetTitleText();
        }

        public void BlessingsTabPressed()
        {
            blessingsCanvasCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            blessingsCanvasCanvas.enabled = false;
        }

        public void OnLanguageChanged()
        {
            SetTitleText();
        }

        /// <summary>
        /// Rebuilds the list, for example after blessings were discovered or a mod was loaded.
        /// </summary>
        public void PopulateBlessings()
        {
            PoolHandler poolHandler = ReferenceSingleton<PoolHandler>.Instance;

            for (int i = 0; i < omenInstances.Count; i++)
            {
                poolHandler.StoreObject(omenInstances[i].gameObject);
            }
            omenInstances.Clear();

            poolHandler.AddPool(prefabOmenInstance.gameObject);

            OmensList[] omensLists = omensListsList.GetAllOmensList();
            for (int i = 0; i < omensLists.Length; i++)
            {
                List<OmenData> omenDatas = omensLists[i].OmenDatas;
                for (int j = 0; j < omenDatas.Count; j++)
                {
                    OmenInstance omenInstance = poolHandler.GetObject(prefabOmenInstance.name, content).GetComponent<OmenInstance>();
                    omenInstance.Initialize(omenDatas[j]);
                    omenInstances.Add(omenInstance);
                }
            }
        }

        private void SetTitleText()
        {
            title.text = $"{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Blessings")} ({omensListsList.GetBlessingsDiscoveredAmount()}/{omensListsList.GetBlessingsTotal()})";
        }
    }
}
