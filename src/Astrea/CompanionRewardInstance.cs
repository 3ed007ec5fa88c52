/*
 * Runs one sentinel card: InitializeCompanionReward stores the sentinel, its compendium state and
 * its preview type, clears the picked, max-level and toggle-lock flags, then plays a pose, writes
 * the texts and picks the sentinel or die view. The shown level comes from the preview type, and
 * texts and die model follow it. The upgrade types show the next level, capped at the last.
 * Buying, choosing and upgrading each mark the card picked, put the die model away and raise one
 * of the two events. Buying goes through a parent sentinel shop panel when there is one.
 */
using System;
using GalreNia.Events;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// One sentinel card of a sentinel reward or of the sentinel shop. It shows either the sentinel
    /// itself or its die, and in the shop it can be a new sentinel or the upgrade of a current one.
    /// </summary>
    public class CompanionRewardInstance : MonoBehaviour
    {
        [Header("Type")]
        [SerializeField] private CompanionRewardInstanceType companionRewardInstanceType;

        [Header("Components")]
        [SerializeField] private CompanionInitializer companionInitializer;
        [SerializeField] private GameObject companionGameObject;
        [SerializeField] private SkeletonGraphic companionSkeletonGraphic;
        [SerializeField] private DicePreview dicePreview;
        [SerializeField] private TextMeshProUGUI companionNameText;
        [SerializeField] private TextMeshProUGUI companionLevelText;

        [Header("Bought")]
        [SerializeField] private GameObject[] gameObjectsToHideWhenBought;
        /// <summary>
        /// Visible only while picked and not at max level; SetSentinelPicked and SetOnMaxLevel both
        /// recompute it, so they can be called in either order.
        /// </summary>
        [SerializeField] private GameObject sentinelPickedGameObject;
        [SerializeField] private GameObject maxLevelGameObject;

        [Header("Poses")]
        [SerializeField] private string[] poseAnimationNames = new string[0];

        [Header("Events")]
        [SerializeField] private RuntimeCompanionEvent OnCompanionRewardChosen;
        [SerializeField] private RuntimeCompanionEvent OnCompanionUpgraded;

        private RuntimeCompanion runtimeCompanion;
        private CompanionPreviewType companionPreviewType;
        private CompendiumItemState compendiumItemState = CompendiumItemState.Discovered;
        private bool sentinelPicked;
        private bool sentinelOnMaxLevel;
        private bool showingCompanion;
        /// <summary>
        /// Stays as it was between initializations unless a random pose is asked for, so a card
        /// keeps its pose when it is set up again.
        /// </summary>
        private int poseIndex;

        /// <summary>
        /// While set, the card keeps its current view when asked to switch between sentinel and
        /// die; a new initialization clears it.
        /// </summary>
        public bool DisableToggleDiceAndCompanion { get; set; }

        public CompanionInitializer CompanionInitializer => companionInitializer;
        public RuntimeCompanion RuntimeCompanion => runtimeCompanion;
        public bool SentinelPicked => sentinelPicked;
        public bool SentinelOnMaxLevel => sentinelOnMaxLevel;
        public bool ShowingCompanion => showingCompanion;

        public void InitializeCompanionReward(RuntimeCompanion runtimeCompanion, bool showCompanion, bool useRandomPose, CompendiumItemState compendiumItemState, CompanionPreviewType companionPreviewType)
        {
            this.runtimeCompanion = runtimeCompanion;
            this.compendiumItemState = compendiumItemState;
            this.companionPreviewType = companionPreviewType;

            // Cleared before ToggleDiceAndCompanion below, so the view asked for here is always
            // applied, even if a previous use locked the card.
            DisableToggleDiceAndCompanion = false;
            SetSentinelPicked(false);
            SetOnMaxLevel(false);

            if (useRandomPose && poseAnimationNames.Length > 0)
            {
                // The upper bound is exclusive: with three pose names the index is 0, 1 or 2.
                poseIndex = UnityEngine.Random.Range(0, poseAnimationNames.Length);
            }
            PlayPose();

            UpdateTexts();
            ToggleDiceAndCompanion(showCompanion, compendiumItemState);
        }

        /// <summary>
        /// Sets the card up for a sentinel the player already has, keeping the current view.
        /// </summary>
        public void InitializeCompanionRewardFirstInitialization(RuntimeCompanion runtimeCompanion, bool useRandomPose)
        {
            // The current preview type is passed on too, so an upgrade card still shows the next
            // level after this call.
            InitializeCompanionReward(runtimeCompanion, showingCompanion, useRandomPose, CompendiumItemState.Discovered, companionPreviewType);
        }

        /// <summary>
        /// The upgrade view shows the level the sentinel would reach.
        /// </summary>
        public void SwitchToSentinelUpgrade()
        {
            // The test reads GetShownLevel under the type set before this line. From PREVIEW, a
            // level 2 sentinel with max 4 gives 2 < 4, so UPGRADE, showing level 3; a level 4 one
            // gives 4 >= 4, so MAXUPGRADE.
            companionPreviewType = GetShownLevel() >= GetMaxLevel() ? CompanionPreviewType.MAXUPGRADE : CompanionPreviewType.UPGRADE;
            // Texts always change; the die model is replaced only when the die view is showing.
            RefreshShownLevel();
        }

        public void SwitchToNewSentinel()
        {
            companionPreviewType = CompanionPreviewType.PREVIEW;
            RefreshShownLevel();
        }

        public void ToggleDiceAndCompanion(bool showCompanion, CompendiumItemState compendiumItemState)
        {
            if (DisableToggleDiceAndCompanion)
            {
                // While locked, neither the stored compendium state nor the view changes.
                return;
            }

            this.compendiumItemState = compendiumItemState;
            showingCompanion = showCompanion;

            if (companionGameObject)
            {
                companionGameObject.SetActive(showCompanion);
            }

            if (showCompanion)
            {
                // The companion view puts the die model back so it is not left visible behind the
                // sentinel.
                StoreDice3DSpawned();
            }
            else
            {
                Spawn3DDice(compendiumItemState);
            }
        }

        public void Spawn3DDice(CompendiumItemState compendiumItemState)
        {
            Dice dice = GetShownDice();
            // With no sentinel or no preview nothing is touched, so an earlier model stays unless
            // it was stored before.
            if (dice == null || !dicePreview)
            {
                return;
            }

            dicePreview.gameObject.SetActive(true);
            dicePreview.Populate(dice, true, compendiumItemState);
        }

        public void StoreDice3DSpawned()
        {
            if (dicePreview)
            {
                dicePreview.StoreDice3DSpawned();
            }
        }

        /// <summary>
        /// In the shop a new sentinel may first need a free slot; the callback (charging the
        /// price) and the hand-over run only once the shop allows the purchase.
        /// </summary>
        public void CompanionBought(Action afterCompanionBoughtAction)
        {
            // Finds the shop panel only if this card sits under one, or on the same object.
            SentinelShopPanel sentinelShopPanel = GetComponentInParent<SentinelShopPanel>();

            Action companionBoughtAction = () =>
            {
                // The caller's callback runs first; the card is marked picked and the event is
                // raised last, after the card's state is updated.
                afterCompanionBoughtAction?.Invoke();
                SetSentinelPicked(true);
                ToggleGameObjectToHideWhenBought(false);
                StoreDice3DSpawned();
                OnCompanionRewardChosen.Raise(runtimeCompanion);
            };

            if (sentinelShopPanel)
            {
                // The shop panel receives the action instead of it running here.
                sentinelShopPanel.NewCompanionBought(companionBoughtAction);
            }
            else
            {
                // Outside a shop the action runs at once.
                companionBoughtAction();
            }
        }

        public void CompanionRewardChosen()
        {
            // Unlike buying and upgrading, the hide-when-bought objects stay visible.
            SetSentinelPicked(true);
            StoreDice3DSpawned();
            OnCompanionRewardChosen.Raise(runtimeCompanion);
        }

        public void UpgradeCompanion()
        {
            // The player's sentinel goes up a level, with that level's starting effects.
            runtimeCompanion.SetCompanionLevel(runtimeCompanion.CompanionLevel + 1);
            // Reads the level back after setting it, so a level 1 sentinel gets the starting
            // effects of level 2.
            runtimeCompanion.UpdateStartingEffectsCompanionUpgraded(runtimeCompanion.CompanionLevel);
            SetSentinelPicked(true);
            ToggleGameObjectToHideWhenBought(false);
            StoreDice3DSpawned();
            OnCompanionUpgraded.Raise(runtimeCompanion);
        }

        public void SetSentinelPicked(bool value)
        {
            sentinelPicked = value;
            if (sentinelPickedGameObject)
            {
                // Picked at max level shows only the max-level marker, not the picked one.
                sentinelPickedGameObject.SetActive(value && !sentinelOnMaxLevel);
            }
        }

        public void SetOnMaxLevel(bool value)
        {
            sentinelOnMaxLevel = value;
            if (maxLevelGameObject)
            {
                maxLevelGameObject.SetActive(value);
            }
            if (sentinelPickedGameObject)
            {
                sentinelPickedGameObject.SetActive(sentinelPicked && !value);
            }
        }

        public int GetMaxLevel()
        {
            // Before the card shows a sentinel (the sentinel shop asks before its first upgrade
            // view), the highest level a sentinel has: levels 0 to 4.
            if (runtimeCompanion == null)
            {
                return 4;
            }

            // One less than the number of levels, since levels are zero-based: five levels give 4.
            return runtimeCompanion.CompanionData.GetCompanionLevels().Length - 1;
        }

        public void ToggleGameObjectToHideWhenBought(bool value)
        {
            for (int i = 0; i < gameObjectsToHideWhenBought.Length; i++)
            {
                gameObjectsToHideWhenBought[i].SetActive(value);
            }
        }

        /// <summary>
        /// The upgrade views show the next level, capped at the last one; every other view shows
        /// the sentinel's own level.
        /// </summary>
        private int GetShownLevel()
        {
            if (runtimeCompanion == null)
            {
                // Without a sentinel the level texts and dice are never asked for, so 0 only keeps
                // callers safe.
                return 0;
            }

            int level = runtimeCompanion.CompanionLevel;
            if (companionPreviewType == CompanionPreviewType.UPGRADE || companionPreviewType == CompanionPreviewType.MAXUPGRADE)
            {
                level++;
            }

            // A level 4 sentinel with five levels in an upgrade view gives 5, clamped to 4.
            return Mathf.Clamp(level, 0, GetMaxLevel());
        }

        private Dice GetShownDice()
        {
            if (runtimeCompanion == null)
            {
                return null;
            }

            // The clamp in GetShownLevel keeps this index inside the levels array.
            return runtimeCompanion.CompanionData.GetCompanionLevels()[GetShownLevel()].CompanionDice;
        }

        private void RefreshShownLevel()
        {
            UpdateTexts();

            if (!showingCompanion)
            {
                // The old model goes back before the die of the newly shown level is spawned.
                StoreDice3DSpawned();
                Spawn3DDice(compendiumItemState);
            }
        }

        private void UpdateTexts()
        {
            if (runtimeCompanion == null)
            {
                return;
            }

            if (companionNameText)
            {
                companionNameText.SetText(runtimeCompanion.CompanionData.GetLocalizedCompanionName());
            }

            if (companionLevelText)
            {
                // Levels are shown one-based.
                companionLevelText.SetText((GetShownLevel() + 1).ToString());
            }
        }

        private void PlayPose()
        {
            // Without a skeleton or any pose names the current animation is left playing.
            if (!companionSkeletonGraphic || poseAnimationNames.Length == 0)
            {
                return;
            }

            // Plays on track 0, looping; the clamp keeps the index inside the names array.
            companionSkeletonGraphic.AnimationState.SetAnimation(0, poseAnimationNames[Mathf.Clamp(poseIndex, 0, poseAnimationNames.Length - 1)], true);
        }
    }
}
