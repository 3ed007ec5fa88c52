using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Panel opened by the sentinel preview button of the HUD: one card for each sentinel the
    /// player owns, shown on its sentinel side. The back button (or escape) closes it.
    /// </summary>
    public class CompanionPreviewPanel : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private CompanionRewardInstance[] companionRewardInstances;
        [SerializeField] private Button backButton;

        private readonly List<CompanionRewardInstance> shownCompanionRewardInstances = new List<CompanionRewardInstance>();
        private bool isOpened;

        /// <summary>
        /// The cards in use, one per sentinel owned, in the owned order.
        /// </summary>
        public List<CompanionRewardInstance> ShownCompanionRewardInstances => shownCompanionRewardInstances;
        public Button BackButton => backButton;
        public bool IsOpened => isOpened;

        private void Awake()
        {
            backButton.onClick.AddListener(OnHideCompanionPreviewPanel);
        }

        /// <summary>
        /// Cards beyond the sentinels owned are hidden; with no sentinel the panel stays closed.
        /// </summary>
        public void OnShowCompanionPreviewPanel()
        {
            List<RuntimeCompanion> runtimeCompanions = currentCompanions.RuntimeCompanions;
            if (isOpened || runtimeCompanions.Count == 0)
            {
                return;
            }

            shownCompanionRewardInstances.Clear();

            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                CompanionRewardInstance companionRewardInstance = companionRewardInstances[i];
                bool used = i < runtimeCompanions.Count;
                companionRewardInstance.gameObject.SetActive(used);

                if (used)
                {
                    companionRewardInstance.StoreDice3DSpawned();
                    companionRewardInstance.InitializeCompanionReward(runtimeCompanions[i], false, false, CompendiumItemState.Discovered, CompanionPreviewType.PREVIEW);
                    companionRewardInstance.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
                    shownCompanionRewardInstances.Add(companionRewardInstance);
                }
            }

            isOpened = true;
            fadeCanvasGroup.Fade(true);

            ReferenceSingleton<InputManager>.Instance.InitializeAllDicePanelJoystickInput(this, true);
        }

        public void OnHideCompanionPreviewPanel()
        {
            if (!isOpened)
            {
                return;
            }

            for (int i = 0; i < shownCompanionRewardInstances.Count; i++)
            {
                shownCompanionRewardInstances[i].StoreDice3DSpawned();
            }

            isOpened = false;
            fadeCanvasGroup.Fade(false);
        }

        public void OnEscapePress()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                return;
            }

            OnHideCompanionPreviewPanel();
        }
    }
}
