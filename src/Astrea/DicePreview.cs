/*
 * Fills one die card: name and tier text from localized strings, the tier and the owning
 * character, plus a tier icon, a background, a pooled card detail object, six 2D face widgets and,
 * one frame later, a pooled 3D die. Populate is the entry point; with diceReward set, it skips the
 * background, card detail and 3D die and resets the die's action value modifiers instead. The 3D
 * die is tracked by dice3DInstance and dice3DSpawned. StoreDice3DSpawned returns it to the pool
 * and clears the flag, which lets the next Populate spawn again. Compendium mode masks the names
 * of undiscovered or locked player dice and of a locked "Orion" owner, and adds a muted marker.
 */
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.SmartFormat;
using System;
using NaughtyAttributes;

namespace Astrea
{
    public class DicePreview : MonoBehaviour
    {
        #region FIELDS

        [Header("Components")]
        [SerializeField] protected TextMeshProUGUI nameText;
        [SerializeField] protected TextMeshProUGUI tierText;
        [SerializeField] protected Image diceTierImage;
        [SerializeField] protected Image background;
        [SerializeField] private bool enableCardDetailHolder;
        /// <summary>
        /// Parent for the tier's pooled card detail object, which is taken only on non-reward
        /// populates.
        /// </summary>
        [SerializeField, ShowIf("enableCardDetailHolder")] protected Transform cardDetailHolder;

        [Space]
        [SerializeField] protected Transform diceFaceInstance2DPrefab;
        [SerializeField] protected Transform diceFaceInstance2DPrefabHolder;
        [SerializeField] protected Transform[] diceFaceInstance2DPositions;
        /// <summary>
        /// Reused when it holds exactly six entries; any other length, including empty, makes
        /// SpawnDiceInstances2DPreviews create six new widgets.
        /// </summary>
        [SerializeField] protected DiceFaceInstance2D[] diceFaceInstance2Ds;

        [Space]
        [SerializeField] protected Transform dice3DSpawnPosition;
        /// <summary>
        /// When true, the spawn position is cast to Vector2, which drops its z component; the
        /// offset is added before the cast.
        /// </summary>
        [SerializeField] protected bool use2DVectorSpawnPosition = true;
        [SerializeField] protected GameObject diceInstance3D;
        [SerializeField] protected bool enableOffsetSpawnDicePosition;
        [SerializeField, ShowIf("enableOffsetSpawnDicePosition")] protected GalreNia.Variables.Vector3Reference offsetSpawnDicePosition;

        [Header("Compendium")]
        [SerializeField] protected bool compendium = false;


        protected GameObject dice3DInstance;
        /// <summary>
        /// True from Spawn3DDice until StoreDice3DSpawned; it stops the deferred spawn in Populate
        /// from adding a second die.
        /// </summary>
        protected bool dice3DSpawned;

        /// <summary>
        /// Returned to the pool at the start of each non-reward Populate, so refilling a slot never
        /// keeps more than one detail object.
        /// </summary>
        private GameObject cardDetailInstance;


        protected RectTransform tierHolderRectTransform;

        #endregion

        #region PROPERTIES

        public DiceFaceInstance2D[] DiceFaceInstance2Ds => diceFaceInstance2Ds;

        #endregion

        #region METHODS

        /// <summary>
        /// Caches the icon's parent layout so Populate can rebuild it right after swapping the tier
        /// sprite.
        /// </summary>
        private void Awake()
        {
            tierHolderRectTransform = diceTierImage.transform.parent.GetComponent<RectTransform>();

        }

        /// <summary>
        /// Expects dice.DiceTier to be set, since every branch reads it.
        /// </summary>
        public virtual void Populate(Dice dice, bool diceReward = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            // An empty DiceTierID shows the placeholder "Debug" in both texts and skips
            // localization.
            if (dice.DiceTier.DiceTierID == "")
            {
                tierText.SetText("Debug");
                nameText.SetText("Debug");
            }
            else
            {
                SetDiceName(dice);
                SetTierText(dice);
            }

            // Only the tier named "Enemy" hides the icon; every other tier shows its TierIcon.
            if (dice.DiceTier.name != "Enemy")
            {
                diceTierImage.gameObject.SetActive(true);

                diceTierImage.sprite = dice.DiceTier.TierIcon;

                // Forces the layout to rebuild this frame, so the holder fits the new icon before
                // it is drawn.
                LayoutRebuilder.ForceRebuildLayoutImmediate(tierHolderRectTransform);
            }
            else
            {
                diceTierImage.gameObject.SetActive(false);
            }

            if (!diceReward)
            {
                background.sprite = dice.DiceTier.BackgroundSprite;

                // The previous card detail goes back to the pool before the new tier's prefab is
                // taken.
                if(cardDetailInstance != null)
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(cardDetailInstance);
                cardDetailInstance = null;

                if (dice.DiceTier.EnableCardDetailPrefab)
                    cardDetailInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(dice.DiceTier.CardDetailPrefab.name, cardDetailHolder);
            }
            else
            {
                // Reward previews reset the modifiers on the Dice object itself, which changes it
                // for every other user of that object.
                dice.ResetActionValueModifiers();
            }

            SpawnDiceInstances2DPreviews(dice, compendiumItemState, diceReward);

            // The spawn waits one frame, and the flag is checked when the callback runs. A slot
            // whose die was not stored in between keeps its existing 3D die and gets no second
            // one.
            if (!diceReward)
                InvokeAlternatives.InvokeAfterFrame(this, () => { if (!dice3DSpawned) Spawn3DDice(dice); });
        }

        /// <summary>
        /// Builds the tier line. Hex and Enemy tiers show only the localized tier. Other player and
        /// companion dice wrap the tier and the owner name in the owner format string. Player dice
        /// with chapter text then wrap that result and the chapter text in the same format string
        /// once more.
        /// </summary>
        private void SetTierText(Dice dice)
        {
            string localizedDiceTypeText = dice.DiceTier.GetLocalizedDiceTier();

            // Dice that are neither PlayerDice nor CompanionDice leave fullCharacterName empty, so
            // they also show only the tier.
            if (dice.DiceTier.name != "Hex" && dice.DiceTier.name != "Enemy")
            {
                string fullCharacterName = "";

                if (dice is PlayerDice)
                {
                    PlayerDice playerDice = dice as PlayerDice;

                    if (playerDice.Character != null)
                    {
                        // When CharacterEnum tests true, the neutral label is used in place of a
                        // character name.
                        if (playerDice.Character.CharacterEnum)
                        {
                            fullCharacterName = GetNeutralStringLocalized();
                        }
                        else
                        {
                            fullCharacterName = playerDice.Character.LocalizedCharacterName;

                            // In the compendium, a locked character named "Orion" is shown as
                            // "??????" until CharacterProgression reports it unlocked.
                            if (compendium && playerDice.Character.CharacterName == "Orion")
                            {
                                fullCharacterName = playerDice.Character.CharacterProgression.CharacterUnlocked ?
                                    $"{playerDice.Character.LocalizedCharacterName}" : "??????";
                            }
                        }
                    }
                }
                else if (dice is CompanionDice)
                {
                    CompanionDice companionDice = dice as CompanionDice;

                    // Unlike the player branch, Character is read here with no null test, so
                    // companion dice are expected to carry one.
                    if (companionDice.Character.CharacterEnum)
                    {
                        fullCharacterName = GetNeutralStringLocalized();
                    }
                    else
                    {
                        fullCharacterName = $"{companionDice.Character.LocalizedCharacterName}";

                        if (compendium && companionDice.Character.CharacterName == "Orion")
                        {
                            fullCharacterName = companionDice.Character.CharacterProgression.CharacterUnlocked ?
                                $"{companionDice.Character.LocalizedCharacterName}" : "??????";
                        }
                    }
                }

                // An empty owner name leaves the plain localized tier as the text.
                if (fullCharacterName != "")
                {
                    localizedDiceTypeText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), localizedDiceTypeText, fullCharacterName);

                    if (dice is PlayerDice)
                    {
                        // The chapter text is only added when there is already an owner name, and
                        // it is formatted around the combined tier and owner string.
                        string chapterAppearanceText = (dice as PlayerDice).GetChapterAppearanceText();

                        if (chapterAppearanceText != "")
                            localizedDiceTypeText = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), localizedDiceTypeText, chapterAppearanceText);
                    }
                }
            }

            tierText.SetText(localizedDiceTypeText);
        }

        protected string GetNeutralStringLocalized()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedNeutral();
        }

        /// <summary>
        /// The name is built in steps: compendium masking, sentinel level extraction, the base
        /// name, the sentinel suffix, the "DiceOf" template or the tier's stars, then the custom
        /// and muted markers.
        /// </summary>
        private void SetDiceName(Dice dice)
        {
            if (compendium && dice is PlayerDice)
            {
                PlayerDice playerDice = dice as PlayerDice;

                // Masked names return early, so none of the later suffixes are added.
                if(playerDice.CompendiumItemState == CompendiumItemState.Undiscovered || playerDice.CompendiumItemState == CompendiumItemState.Locked)
                {
                    nameText.SetText("??????");
                    return;
                }
            }

            string diceNameID = dice.GetNameID();

            string sentinelText = "";

            if (dice.DiceTier.Sentinel)
            {
                // Checks "Level1" to "Level5" in order and stops at the first match. For example,
                // an ID containing "Level3" loses that part, and the suffix becomes the localized
                // "Level", a space and "3".
                for (int i = 1; i < 6; i++)
                {
                    string level = "Level" + i.ToString();
                    if (diceNameID.Contains(level))
                    {
                        sentinelText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("Level");
                        sentinelText += ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + i.ToString();
                        diceNameID = diceNameID.Replace(level, "");

                        break;
                    }
                }
            }

            string diceName = "";

            // Modded dice take their name from GetModdedName instead of a localized ID.
            if (dice.Mod)
                diceName = dice.GetModdedName();
            else
                diceName = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(diceNameID);

            // The sentinel suffix is only added for unmodded dice, because modded names skip the
            // localized ID it was taken from.
            if (dice.DiceTier.Sentinel && !dice.Mod)
                diceName = diceName +ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + sentinelText;


            // The tier decides between wrapping the name in the localized "DiceOf" smart template
            // (as argument 0) and decorating it with the tier's stars.
            if (dice.DiceTier.AddDiceStringToTheEndOfName)
                diceName = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("DiceOf"), diceName);
            else
                diceName = dice.DiceTier.GetDiceNameWithStars(diceName);

            // The custom marker is appended after the template or stars, so it always comes last
            // except for the compendium muted marker.
            if(dice.IsModdedDie())
                diceName = diceName + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedCustom();

            if (compendium)
            {
                PlayerDice playerDice = dice as PlayerDice;

                if (playerDice != null)
                    if (playerDice.MuteForMod)
                        diceName = diceName + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedMuted();
            }

            nameText.SetText(diceName);
        }

        /// <summary>
        /// Needs GetDiceFaces to return at least six faces and needs six entries in
        /// diceFaceInstance2DPositions. The diceReward default here is true, the opposite of
        /// Populate's default, but Populate always passes it explicitly.
        /// </summary>
        protected void SpawnDiceInstances2DPreviews(Dice dice, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered, bool diceReward = true)
        {
            // Existing widgets are only re-initialized, so the layer and position set at creation
            // stay as they were when first built.
            if (diceFaceInstance2Ds.Length == 6)
            {
                for (int i = 0; i < 6; i++)
                    diceFaceInstance2Ds[i].Initialize(dice, dice.GetDiceFaces()[i], compendiumItemState);
            }
            else
            {
                diceFaceInstance2Ds = new DiceFaceInstance2D[6];

                for (int i = 0; i < 6; i++)
                {
                    Transform diceFaceInstance2DInstanceTransform = Instantiate(diceFaceInstance2DPrefab, diceFaceInstance2DPrefabHolder);

                    // Only widgets created during a non-reward populate are moved to layer 10.
                    if (!diceReward)
                        diceFaceInstance2DInstanceTransform.gameObject.layer = 10;

                    diceFaceInstance2DInstanceTransform.transform.position = diceFaceInstance2DPositions[i].position;
                    DiceFaceInstance2D diceFaceInstance2D = diceFaceInstance2DInstanceTransform.GetComponent<DiceFaceInstance2D>();

                    diceFaceInstance2D.Initialize(dice, dice.GetDiceFaces()[i], compendiumItemState);

                    diceFaceInstance2Ds[i] = diceFaceInstance2D;
                }
            }
        }

        /// <summary>
        /// Takes a pooled 3D die at the spawn point, adds the offset when enabled, and in 2D mode
        /// casts the result to Vector2.
        /// </summary>
        protected void Spawn3DDice(Dice dice, bool mainCamera = false, CompendiumItemState compendiumItemState = CompendiumItemState.Discovered)
        {
            if (use2DVectorSpawnPosition)
            {
                if (enableOffsetSpawnDicePosition)
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, (Vector2)(dice3DSpawnPosition.position + offsetSpawnDicePosition.Value));
                else
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, (Vector2)dice3DSpawnPosition.position);
            }
            else
            {
                if (enableOffsetSpawnDicePosition)
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, dice3DSpawnPosition.position + offsetSpawnDicePosition.Value);
                else
                    dice3DInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3D.name, dice3DSpawnPosition.position);
            }

            // Populate's deferred spawn uses the defaults, so the die is set up with mainCamera
            // false and the Discovered state.
            dice3DInstance.GetComponent<DiceVisuals>().InitializeAsDicePreview(dice, mainCamera, compendiumItemState);

            dice3DSpawned = true;
        }

        /// <summary>
        /// Tells the visuals to leave preview mode before pooling the object. Calling it again
        /// before a new spawn does nothing.
        /// </summary>
        public void StoreDice3DSpawned()
        {
            if (dice3DSpawned)
            {
                dice3DInstance.GetComponent<DiceVisuals>().StoreDicePreview();

                ReferenceSingleton<PoolHandler>.Instance.StoreObject(dice3DInstance);

                dice3DSpawned = false;
            }
        }

        #endregion
    }
}
