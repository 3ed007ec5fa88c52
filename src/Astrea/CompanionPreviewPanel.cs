using System;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Panel opened by the sentinel preview button of the HUD: one card for each sentinel the
    /// player owns, shown on its sentinel side. The back button (or escape) closes it. Opened for a
    /// choice (a sentinel bought with both slots taken, a starting effect or a max upgrade to
    /// give), the card pressed is the sentinel chosen and there is no back button.
    /// </summary>
    public class CompanionPreviewPanel : MonoBehaviour
    {
        [Header("Assets")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private CompanionRewardInstance[] companionRewardInstances;
        [SerializeField] private Button backButton;

        [Header("Events")]
        [SerializeField] private VoidEvent OnSentinelStartingEffectAdded;

        private readonly List<CompanionRewardInstance> shownCompanionRewardInstances = new List<CompanionRewardInstance>();
        private bool isOpened;
        private CompanionPreviewType companionPreviewType;
        private Action afterCompanionChosenAction;
        private StartingEffect startingEffect;
        private int replacedCompanionIndex = -1;

        private void Awake()
        {
            backButton.onClick.AddListener(OnHideCompanionPreviewPanel);
        }

        public void OnShowCompanionPreviewPanel()
        {
            ShowCompanionPreviewPanel(CompanionPreviewType.PREVIEW, null);
        }

        /// <summary>
        /// The sentinel shop with both slots taken: the sentinel pressed is the one the bought
        /// sentinel replaces, then the purchase goes on.
        /// </summary>
        public void OnSetBuyingSentinel(Action buyingSentinelAction)
        {
            ShowCompanionPreviewPanel(CompanionPreviewType.CHANGESENTINEL, buyingSentinelAction);
        }

        public void OnChooseSentinelToAddStartingEffect(StartingEffect startingEffect)
        {
            this.startingEffect = startingEffect;
            ShowCompanionPreviewPanel(CompanionPreviewType.ADDSTARTINGEFFECT, OnSentinelStartingEffectAdded.Raise);
        }

        /// <summary>
        /// The one sentinel below max level (the other at max, or the only one) gets it without
        /// the panel.
        /// </summary>
        public void OnChooseSentinelToMaxUpgrade(Action afterMaxUpgradeAction)
        {
            GameObject otherCompanion = currentCompanions.IsOneCompanionAlreadyOnMaxLevelGetTheOtherCompanion();
            if (otherCompanion)
            {
                RuntimeCompanion runtimeCompanion = otherCompanion.GetComponent<CompanionInitializer>().RuntimeCompanion;
                runtimeCompanion.SetCompanionLevel(runtimeCompanion.CompanionData.GetCompanionLevels().Length - 1);
                runtimeCompanion.UpdateStartingEffectsCompanionUpgraded(runtimeCompanion.CompanionLevel);
                afterMaxUpgradeAction?.Invoke();
                return;
            }
            ShowCompanionPreviewPanel(CompanionPreviewType.MAXUPGRADE, afterMaxUpgradeAction);
        }

        /// <summary>
        /// A sentinel bought in the shop takes the place of the sentinel chosen, else it joins.
        /// </summary>
        public void OnSentinelShopCompanionBought(RuntimeCompanion runtimeCompanion)
        {
            if (replacedCompanionIndex < 0)
            {
                currentCompanions.AddCompanion(runtimeCompanion);
            }
            else
            {
                currentCompanions.InsertCompanion(runtimeCompanion, replacedCompanionIndex);
            }
            replacedCompanionIndex = -1;
        }

        /// <summary>
        /// In a choice, the pressed card's sentinel gets it; the panel closes and the chooser's
        /// callback goes on.
        /// </summary>
        public void OnCompanionRewardInstancePressed(CompanionRewardInstance companionRewardInstance)
        {
            if (!isOpened || companionPreviewType == CompanionPreviewType.PREVIEW)
            {
                return;
            }

            RuntimeCompanion runtimeCompanion = companionRewardInstance.RuntimeCompanion;
            switch (companionPreviewType)
            {
                case CompanionPreviewType.CHANGESENTINEL:
                    replacedCompanionIndex = currentCompanions.GetCompanionIndex(runtimeCompanion);
                    break;
                case CompanionPreviewType.ADDSTARTINGEFFECT:
                    runtimeCompanion.AddStartingEffect(startingEffect);
                    break;
                case CompanionPreviewType.MAXUPGRADE:
                    runtimeCompanion.SetCompanionLevel(companionRewardInstance.GetMaxLevel());
                    runtimeCompanion.UpdateStartingEffectsCompanionUpgraded(runtimeCompanion.CompanionLevel);
                    break;
            }

            Action action = afterCompanionChosenAction;
            OnHideCompanionPreviewPanel();
            action?.Invoke();
        }

        /// <summary>
        /// Cards beyond the sentinels owned are hidden; with no sentinel the panel stays closed.
        /// </summary>
        private void ShowCompanionPreviewPanel(CompanionPreviewType companionPreviewType, Action afterCompanionChosenAction)
        {
            List<RuntimeCompanion> runtimeCompanions = currentCompanions.RuntimeCompanions;
            if (isOpened || runtimeCompanions.Count == 0)
            {
                return;
            }

            this.companionPreviewType = companionPreviewType;
            this.afterCompanionChosenAction = afterCompanionChosenAction;
            gameObject.SetActive(true);
            backButton.gameObject.SetActive(companionPreviewType == CompanionPreviewType.PREVIEW);
            shownCompanionRewardInstances.Clear();

            for (int i = 0; i < companionRewardInstances.Length; i++)
            {
                CompanionRewardInstance companionRewardInstance = companionRewardInstances[i];
                bool used = i < runtimeCompanions.Count;
                companionRewardInstance.gameObject.SetActive(used);

                if (used)
                {
                    companionRewardInstance.StoreDice3DSpawned();
                    companionRewardInstance.InitializeCompanionReward(runtimeCompanions[i], false, false, CompendiumItemState.Discovered, companionPreviewType);
                    companionRewardInstance.ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
                    shownCompanionRewardInstances.Add(companionRewardInstance);
                }
            }

            isOpened = true;
            fadeCanvasGroup.Fade(true);

            ReferenceSingleton<InputManager>.Instance.InitializeAllDicePanelJoystickInput(this, companionPreviewType == CompanionPreviewType.PREVIEW, companionPreviewType != CompanionPreviewType.PREVIEW);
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
            afterCompanionChosenAction = null;
            fadeCanvasGroup.Fade(false, () => gameObject.SetActive(false));
        }

        public void OnEscapePress()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed || companionPreviewType != CompanionPreviewType.PREVIEW)
            {
                return;
            }

            OnHideCompanionPreviewPanel();
        }
    }
}
