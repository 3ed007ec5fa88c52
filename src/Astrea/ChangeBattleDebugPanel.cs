/*
 * Lists one battle package debug entry per package in the package list, skipping the one currently
 * set, so another battle can be picked. The vertical layout is turned off while the entries are
 * instantiated and turned back on one frame later. CloseChangeBattleDebugPanel destroys the
 * spawned entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Astrea
{
    public class ChangeBattleDebugPanel : MonoBehaviour
    {

        [Header("Assets")]
        [SerializeField]
        private BattleCorruptedAnimalsList battleCorruptedAnimalsList;
        [SerializeField]
        private GameObject battlePackageDebugPanelPrefab;
        [SerializeField]
        private BattleCorruptedAnimals currentBattleCorruptedAnimals;
        [Header("Components")]
        [SerializeField]
        private Transform battlePackageDebugPanelHolder;
        [SerializeField]
        private VerticalLayoutGroup verticalLayoutGroup;

        private List<GameObject> battlePackageDebugPanels = new List<GameObject>();

        public void Initialize()
        {
            // The layout group stays off while entries are created, then is re-enabled a frame
            // later, so it lays out the full set once they all exist.
            verticalLayoutGroup.enabled = false;
            for (int i = 0; i < battleCorruptedAnimalsList.EnemiesPackages.Count; i++)
            {
                // The package already in the current-battle asset gets no entry.
                if (battleCorruptedAnimalsList.EnemiesPackages[i] != currentBattleCorruptedAnimals)
                {
                    GameObject battlePackageDebugPanelInstance = Instantiate(battlePackageDebugPanelPrefab, battlePackageDebugPanelHolder);
                    battlePackageDebugPanelInstance.GetComponent<BattlePackageDebugPanel>().Initialize(battleCorruptedAnimalsList.EnemiesPackages[i]);
                    // Kept so CloseChangeBattleDebugPanel can destroy every entry it spawned.
                    battlePackageDebugPanels.Add(battlePackageDebugPanelInstance);
                }
            }
            this.InvokeAfterFrame(() => 
            {
                verticalLayoutGroup.enabled = true;
            });
        }

        public void CloseChangeBattleDebugPanel()
        {
            for (int i = 0; i < battlePackageDebugPanels.Count; i++)
            {
                Destroy(battlePackageDebugPanels[i]);
            }
        }
    }
}
