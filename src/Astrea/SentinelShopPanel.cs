/*
 * Runs the sentinel shop, whose single panel holds two views: slots offering new sentinels to buy
 * and slots offering upgrades to current companions. The first Initialize of a visit draws the
 * offered sentinels and registers what happens when the last shop node is left. Later calls only
 * respawn 3D dice, restore joystick input and fade in. Each view switch stores the hidden view's
 * 3D dice and rebuilds the visible view. Random draws resume from currentRandomState and save back
 * to it, and a tutorial handler takes over joystick setup until the tutorial has been shown once.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Doozy.Engine;
using Doozy.Engine.UI;
using FMODUnity;
using I2.Loc;
using GalreNia.Audio;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class SentinelShopPanel : ShopPanel
    {
        #region Variables
        #region Inspector
        [Header("Sentinel Shop")]
        [SerializeField] private CompanionRewardInstance[] newCompanionRewardInstances;
        [SerializeField] private CompanionRewardInstance[] companionUpgradeRewardInstances;
        [SerializeField] private CompanionReward companionReward;
        [SerializeField] private PlayerData playerData;
        [SerializeField] private SwitchBetweenDiceCompanionButton switchBetweenDiceCompanionButton;
        [SerializeField] private SwitchBetweenSentinelUpgradeAndNewSentinelButton switchBetweenSentinelUpgradeAndNewSentinelButton;
        [SerializeField] private CompanionsListsList companionsListsList;

        [Header("Sentinel Upgrade")]
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Sentinel Shop Tutorial")]
        [SerializeField] private GameObject sentinelShopTutorialHandlerPrefab;
        [SerializeField] private UnitDialogue saiphUnitDialogue;

        [Header("Events")]
        [SerializeField] private ActionEvent OnSetBuyingSentinelEvent;
        #endregion

        #region Private
        /// <summary>
        /// Null if the asset handed to Initialize is not a SentinelShop.
        /// </summary>
        private SentinelShop sentinelShop;
        /// <summary>
        /// True while the upgrade view is showing; it survives repeated Initialize calls and is
        /// switched back to the new-sentinel view on the next first build.
        /// </summary>
        private bool sentinelUpgrade = false;
        /// <summary>
        /// False until the upgrade view has been built since the panel was last shown; it controls
        /// whether picked markers are cleared and random poses requested.
        /// </summary>
        private bool sentinelUpgradeInitialized = false;

        /// <summary>
        /// Set once a purchase completes so the next upgrade build requests random poses; cleared
        /// at the end of that build.
        /// </summary>
        private bool newCompanionBought = false;
        #endregion
        #endregion Variables

        #region Properties
        public CompanionRewardInstance[] NewCompanionRewardInstances => newCompanionRewardInstances;
        public CompanionRewardInstance[] CompanionUpgradeRewardInstances => companionUpgradeRewardInstances;
        public SwitchBetweenDiceCompanionButton SwitchBetweenDiceCompanionButton => switchBetweenDiceCompanionButton;
        public SwitchBetweenSentinelUpgradeAndNewSentinelButton SwitchBetweenSentinelUpgradeAndNewSentinelButton => switchBetweenSentinelUpgradeAndNewSentinelButton;
        /// <summary>
        /// Read from the button, whose flag is true while its label offers the upgrade view, which
        /// means the new-sentinel slots are on screen.
        /// </summary>
        public bool ShowingSentinelUpgrade => switchBetweenSentinelUpgradeAndNewSentinelButton.ShowingSentinelUpgrade;
        #endregion Properties

        #region Methods
        #region Public
        public void NewCompanionBought(Action afterCompanionBoughtAction)
        {
            // With more than one companion, the action and the flag update run later, in a
            // callback passed through the event; with one or none they run immediately. In both
            // paths the flag is set after the action.
            if(currentCompanions.RuntimeCompanions.Count > 1)
            {
                OnSetBuyingSentinelEvent.Raise(() =>
                {
                    afterCompanionBoughtAction?.Invoke();
                    newCompanionBought = true;
                });
            }
            else
            {
                afterCompanionBoughtAction?.Invoke();
                newCompanionBought = true;
            }
        }
        public override void Initialize(GenericShop genericShop)
        {
            if (initialized)
            {
                // Dice are respawned a frame later rather than during this call.
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    Toggle3DDiceSpawned(true);
                });

                InitializeJoystick();

                fadeCanvasGroup.Fade(true);
                return;
            }

            // Reset so a new visit starts with no purchase recorded and rebuilds the upgrade view
            // from scratch.
            newCompanionBought = false;
            sentinelUpgradeInitialized = false;

            sentinelShop = genericShop as SentinelShop;
            base.Initialize(genericShop);

            // Runs when the last shop node is exited: it records the visit in PlayerData, saves
            // the times-visited string, and refreshes the companion-level reward value that
            // SentinelShopItem uses to price new sentinels.
            mapHandler.AddOnLastShopNodeExit(() =>
            {
                playerData.SentinelShopOrRewardVisited();
                saveSystem.SaveSentinelShopRewardTimesVisitedSaveString();
                companionReward.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(false);

            });

            // Cleared before drawing so this visit's record starts empty.
            companionReward.JustShuffledCompanionData.Clear();

            PopulateSentinels();

            // A flag left true from an earlier visit switches back to the new-sentinel view, then
            // presses the toggle button with initialize true so its label, icon and shuffle button
            // match.
            if(sentinelUpgrade)
            {
                OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed();
                switchBetweenSentinelUpgradeAndNewSentinelButton.SwitchBetweenDiceCompanionButtonPressed(true);
            }

            // The tutorial path returns before InitializeJoystick; the handler sets up sentinel
            // shop joystick input itself when the tutorial ends.
            if(!playerData.SentinelShopTutorialShowed)
            {
                GameObject sentinelShopTutorialHandlerGameObject = Instantiate(sentinelShopTutorialHandlerPrefab);
                SentinelShopTutorialHandler sentinelShopTutorialHandler = sentinelShopTutorialHandlerGameObject.GetComponent<SentinelShopTutorialHandler>();
                sentinelShopTutorialHandler.Initialize(saiphUnitDialogue, this);
                return;
            }

            InitializeJoystick();
        }

        private void InitializeJoystick()
        {
            InvokeAlternatives.InvokeAfterFrame(this, () => ReferenceSingleton<InputManager>.Instance.InitializeSentinelShopJoystickInput(this));
        }
        private void PopulateSentinels()
        {
            // Resumes the shared random sequence so shuffles continue from the last draw.
            UnityEngine.Random.state = currentRandomState;

            // Requests one sentinel per slot; the slot loop below indexes this list by slot, so it
            // must return at least that many.
            List<RuntimeCompanion> sentinels = companionReward.GetRuntimeCompanions(newCompanionRewardInstances.Length, false);

            for (int i = 0; i < sentinels.Count; i++)
            {
                // Each undiscovered sentinel that is drawn is registered as discovered, through a
                // single-item list per sentinel.
                if(sentinels[i].CompanionData.CompendiumItemState == CompendiumItemState.Undiscovered)
                {
                    List<CompanionData> sentinelDataDiscovered = new List<CompanionData>();
                    sentinelDataDiscovered.Add(sentinels[i].CompanionData);
                    companionsListsList.SentinelsDiscovered(sentinelDataDiscovered);
                }
            }

            // The drawn sentinels are added to JustShuffledCompanionData only after a frame, not
            // during this call.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                for (int i = 0; i < sentinels.Count; i++)
                {
                    companionReward.JustShuffledCompanionData.Add(sentinels[i].CompanionData);
                }
            });


            for (int i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                // Each slot stores its previous 3D dice before being reinitialized with the shared
                // new-sentinel item and its drawn companion in preview mode.
                newCompanionRewardInstances[i].StoreDice3DSpawned();
                newCompanionRewardInstances[i].GetComponent<ShopItemInstance>().Initialize(sentinelShop.SentinelShopItem);
                newCompanionRewardInstances[i].InitializeCompanionReward(sentinels[i], false, false, CompendiumItemState.Discovered, CompanionPreviewType.PREVIEW);
                newCompanionRewardInstances[i].ToggleDiceAndCompanion(false, CompendiumItemState.Discovered);
            }

            // Saved so the next draw continues from here.
            currentRandomState = UnityEngine.Random.state;
        }
        public override void OnShuffleRandomShopItems()
        {
            // Redraws from the saved random state; JustShuffledCompanionData is cleared only in
            // the first Initialize, not here.
            PopulateSentinels();
            SwitchBetweenDiceCompanionButton.SetToShowDice();
        }
        public override void OnCloseShopButtonPressed()
        {
            // Both sets of slots store their 3D dice before the base close, whichever view is
            // showing.
            for (int i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                newCompanionRewardInstances[i].StoreDice3DSpawned();
            }

            for (int i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                companionUpgradeRewardInstances[i].StoreDice3DSpawned();
            }

            base.OnCloseShopButtonPressed();
        }
        public void OnShowShopPanel()
        {
            // OnCompanionUpgraded reuses these steps after an upgrade.
            inputManager.EnableSentinelShopJoystickInput();
            fadeCanvasGroup.Fade(true);
            Toggle3DDiceSpawned(true);
        }
        public void OnHideSentinelShopPanel()
        {
            Toggle3DDiceSpawned(false);
            fadeCanvasGroup.Fade(false);
            // Cleared so the next build of the upgrade view resets its slots' picked markers.
            sentinelUpgradeInitialized = false;
        }
        private void Toggle3DDiceSpawned(bool value)
        {
            // False here means the upgrade slots are on screen, so only they are updated. Slots
            // showing their companion are skipped in both branches, and value chooses between
            // storing (false) and spawning (true) their 3D dice.
            if(!ShowingSentinelUpgrade)
            {
                for (int i = 0; i < companionUpgradeRewardInstances.Length; i++)
                {
                    CompanionRewardInstance companionUpgradeRewardInstance = companionUpgradeRewardInstances[i];
                    if (!companionUpgradeRewardInstance.ShowingCompanion)
                    {
                        if (!value)
                        {
                            companionUpgradeRewardInstance.StoreDice3DSpawned();
                        }
                        else
                        {
                            companionUpgradeRewardInstance.Spawn3DDice(CompendiumItemState.Discovered);
                        }
                    }
                }
            } else
            {
                for (int i = 0; i < newCompanionRewardInstances.Length; i++)
                {
                    CompanionRewardInstance newCompanionRewardInstance = newCompanionRewardInstances[i];
                    if (!newCompanionRewardInstance.ShowingCompanion)
                    {
                        if (!value)
                        {
                            newCompanionRewardInstance.StoreDice3DSpawned();
                        }
                        else
                        {
                            newCompanionRewardInstance.Spawn3DDice(CompendiumItemState.Discovered);
                        }
                    }
                }
            }
        }
        public void OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed()
        {
            if(sentinelUpgrade)
            {
                SwitchToNewSentinel();
            }
            else
            {
                SwitchToSentinelUpgrade();
            }

            // Flipped after the switch so the flag names the view now shown.
            sentinelUpgrade = !sentinelUpgrade;
        }
        private void SwitchToSentinelUpgrade()
        {
            // Hidden slots store their dice before being deactivated; the shown slots are rebuilt
            // below.
            for (int i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                newCompanionRewardInstances[i].StoreDice3DSpawned();
                newCompanionRewardInstances[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                companionUpgradeRewardInstances[i].gameObject.SetActive(true);

            }

            // Ends as the ShowingCompanion value of the last upgradable slot and stays true if no
            // slot can be upgraded; true sets the button to its show-dice state.
            bool sentinelsShowingDice = true;

            List<RuntimeCompanion> runtimeCompanions = currentCompanions.RuntimeCompanions;
            for (int i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                // At the beginning of each showing we wanna remove this "appliedtitle"
                // If its not a left over of the last time we bough a sentinel
                if (!sentinelUpgradeInitialized)
                {
                    companionUpgradeRewardInstances[i].SetSentinelPicked(false);
                }
                
                // If there is a currentCompanion on this index. We already know their status from previous dialogue
                if(i < runtimeCompanions.Count)
                {
                    // A companion counts as maxed only when its level exactly equals the slot's
                    // maximum.
                    bool companionOnMaxLevel = runtimeCompanions[i].CompanionLevel == companionUpgradeRewardInstances[i].GetMaxLevel();
                    // Check if we bought a sentinel for this slot. Or if we already are on the max level
                    if (companionUpgradeRewardInstances[i].SentinelPicked | companionOnMaxLevel)
                    {
                        // Picked or maxed slots lose their buy controls and their dice/companion
                        // toggle; SetOnMaxLevel is told whether the cause is the max level.
                        companionUpgradeRewardInstances[i].SetOnMaxLevel(companionOnMaxLevel);
                        companionUpgradeRewardInstances[i].ToggleGameObjectToHideWhenBought(false);
                        companionUpgradeRewardInstances[i].DisableToggleDiceAndCompanion = true;
                    }
                    // If we are not on the max level and did not buy a sentinel for this slot. Then upgrade that slot
                    else
                    {
                        companionUpgradeRewardInstances[i].ToggleGameObjectToHideWhenBought(true);
                        companionUpgradeRewardInstances[i].GetComponent<SentinelUpgradeShopItemInstance>().Initialize(sentinelShop.SentinelUpgradeShopItem, runtimeCompanions[i]);

                        // A random pose is requested on the first build since the panel was shown
                        // or right after a new companion was bought; rebuilds in between pass
                        // false.
                        bool useRandomPoseOnFirstInitialization = newCompanionBought | !sentinelUpgradeInitialized;

                        companionUpgradeRewardInstances[i].InitializeCompanionRewardFirstInitialization(runtimeCompanions[i], useRandomPoseOnFirstInitialization);
                        companionUpgradeRewardInstances[i].SwitchToSentinelUpgrade();
                        sentinelsShowingDice = companionUpgradeRewardInstances[i].ShowingCompanion;
                    }
                }
                else
                {
                    // Slots beyond the number of current companions have nobody to upgrade, so
                    // they are hidden, locked and marked picked.
                    companionUpgradeRewardInstances[i].ToggleGameObjectToHideWhenBought(false);
                    companionUpgradeRewardInstances[i].DisableToggleDiceAndCompanion = true;
                    companionUpgradeRewardInstances[i].SetSentinelPicked(true);
                }
            }

            if (sentinelsShowingDice)
            {
                switchBetweenDiceCompanionButton.SetToShowDice();
            }
            else
            {
                switchBetweenDiceCompanionButton.SetToShowSentinel();
            }

            // Updated last, so later rebuilds during the same showing keep picked markers and skip
            // random poses until the panel is hidden or another companion is bought.
            sentinelUpgradeInitialized = true;
            newCompanionBought = false;
        }
        private void SwitchToNewSentinel()
        {
            for (int i = 0; i < companionUpgradeRewardInstances.Length; i++)
            {
                companionUpgradeRewardInstances[i].StoreDice3DSpawned();
                companionUpgradeRewardInstances[i].gameObject.SetActive(false);
            }

            // Same rule as the upgrade view, but taken from the last unpicked slot; it stays true
            // when every slot is picked.
            bool sentinelsShowingDice = true;

            for (int i = 0; i < newCompanionRewardInstances.Length; i++)
            {
                newCompanionRewardInstances[i].gameObject.SetActive(true);
                newCompanionRewardInstances[i].SwitchToNewSentinel();

                // Refreshes each slot's cost text each time this view is shown; this requires a
                // NewSentinelShopItemInstance on every slot.
                newCompanionRewardInstances[i].GetComponent<NewSentinelShopItemInstance>().SetShopItemCostText();

                // As soon as we found one sentinel that is not picket. Continue to spawn dice. When all sentinels are picked, spawn companion 
                if (!newCompanionRewardInstances[i].SentinelPicked)
                {
                    sentinelsShowingDice = newCompanionRewardInstances[i].ShowingCompanion;
                }
            }

            if (sentinelsShowingDice)
            {
                switchBetweenDiceCompanionButton.SetToShowDice();
            }
            else
            {
                switchBetweenDiceCompanionButton.SetToShowSentinel();
            }
        }
        public void OnCompanionUpgraded()
        {
            // An upgrade is followed by the same steps as showing the panel.
            OnShowShopPanel();
        }
        #endregion Public
        #endregion Methods
    }
}
