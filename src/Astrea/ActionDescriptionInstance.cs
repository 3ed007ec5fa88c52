/*
 * Fills and shows a tooltip panel that describes one game element, such as a dice action face,
 * effect, tag, star ability, button, omen or over-corruption action, using an icon, a name and a
 * coloured description. Each public Initialize or Update method sets or hides the icon and writes
 * the name, which then goes through AdjustNameTextSize. Where a description is shown, it is built
 * and passed through TintWordHandler, with the purify/corrupt tint applied last. Most of these
 * methods end with SetAlphaToZero, so the panel waits hidden until a caller runs Fade or
 * SetAlphaToOne. Visibility works in one of two modes: noAnimation switches the GameObject on and
 * off, while enableCanvasGroup changes a CanvasGroup's alpha and can pass each change on to an
 * optional extra-tags instance.
 */
using FMODUnity;
using FMODUnity.Examples;
using NaughtyAttributes;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;

namespace Astrea
{
    public class ActionDescriptionInstance : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private GameObject actionSpriteHolder;
        [SerializeField] private Image actionSprite;
        [SerializeField] private TextMeshProUGUI actionNameText;
        /// <summary>
        /// When set, ToggleActionSprite leaves the name width alone, and the serialized width
        /// without an icon is hidden in the inspector.
        /// </summary>
        [SerializeField] private bool tagDescriptionInstance;
        [SerializeField] private TextMeshProUGUI actionDescriptionText;

        [SerializeField] private bool enableInstanceTypeText;
        /// <summary>
        /// The flag only controls what the inspector shows; ToggleInstanceTypeText uses these
        /// references directly whenever it is called.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableInstanceTypeText))] private GameObject headerGameObject;
        [SerializeField, ShowIf(nameof(enableInstanceTypeText))] private GameObject instanceTypeTextHolderGameObject;
        [SerializeField, ShowIf(nameof(enableInstanceTypeText))] private TextMeshProUGUI instanceTypeText;

        [SerializeField] private bool enableCanvasGroup;
        [SerializeField, ShowIf(nameof(enableCanvasGroup))] private CanvasGroup canvasGroup;

        [SerializeField] private bool enableActionDescriptionInstanceExtraTags;
        /// <summary>
        /// A second panel of the same type that SetAlphaToZero, SetAlphaToOne and Fade drive in
        /// step with this one, but only in canvas-group mode.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableActionDescriptionInstanceExtraTags))] private ActionDescriptionInstance actionDescriptionInstanceExtraTags;


        [SerializeField] private bool enableJoystickPrompt;
        /// <summary>
        /// Key or button glyphs that only InitializeButtonDescription shows or hides; the second
        /// one is for buttons that have two bindings.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableJoystickPrompt))] private JoystickKeyboardGlyph joystickKeyboardGlyph;
        [SerializeField, ShowIf(nameof(enableJoystickPrompt))] private JoystickKeyboardGlyph secondJoystickKeyboardGlyph;
        [SerializeField, ShowIf(nameof(enableJoystickPrompt))] private RectTransform secondJoystickKeyboardGlyphText;

        [Header("Fade Animation")]
        [SerializeField] private float fadeDuration;
        [SerializeField] private AnimationCurve fadeCurve;

        [Header("No Animation")]
        [SerializeField] private bool noAnimation;

        [Header("Description Tinting")]
        [SerializeField] private TintWordHandler tintWordHandler;


        private RectTransform actionNameRectTransform;
        /// <summary>
        /// Width of the name text when no icon is shown. The width with an icon is fixed at 460, so
        /// the name gets 85 more units of width once the icon is hidden.
        /// </summary>
        [SerializeField, HideIf(nameof(tagDescriptionInstance))] private float actionNameTextXSizeWithoutIcon = 545;
        private float actionNameTextXSizeWithIcon = 460;


        public TextMeshProUGUI ActionDescriptionText { get => actionDescriptionText; }
        public bool EnableJoystickPrompt { get => enableJoystickPrompt; }

        private void Awake()
        {
            // Cached so that ToggleActionSprite can resize the name. Awake must therefore run
            // before any Initialize or Update call that toggles the icon.
            actionNameRectTransform = actionNameText.GetComponent<RectTransform>();
        }


        public void InitializeFirstAction(ActionFace actionFace, string instanceTypeString, bool addTimelessTag, Dice dice, bool forgeDiceFace)
        {
            // A non-empty label shows the header with that text, and an empty one hides the header
            // and its holder.
            if (instanceTypeString != string.Empty)
            {
                ToggleInstanceTypeText(true, instanceTypeString);
            }
            else
            {
                ToggleInstanceTypeText(false);
            }

            // The modified and base values are both passed so that InitializeActionDescription can
            // work out the eclipse restriction difference.
            InitializeActionDescription(actionFace.BattleAction, actionFace.ModifiedActionValue, actionFace.ActionValue,actionNameText, actionDescriptionText, addTimelessTag, false, dice, forgeDiceFace);
            SetAlphaToZero();
        }


        private void ToggleInstanceTypeText(bool value, string text = "")
        {
            headerGameObject.SetActive(value);
            instanceTypeTextHolderGameObject.SetActive(value);

            if (value)
            {
                instanceTypeText.SetText(text);
                LayoutRebuilder.ForceRebuildLayoutImmediate(instanceTypeText.rectTransform);
            }
        }


        /// <summary>
        /// Shared builder for action faces. It picks the icon, writes the tinted name, asks the
        /// action data for a description and tints it in the order the data sets. The caller's
        /// nameText and descriptionText are filled, but the icon and description visibility always
        /// apply to this instance's own fields.
        /// </summary>
        private void InitializeActionDescription(Astrea.BattleActions.BattleAction battleAction, int modifiedActionAmount, int actionAmount, TextMeshProUGUI nameText, TextMeshProUGUI descriptionText,
                                                 bool addTimelessTag, bool firstActionIsRerollAction, Dice dice, bool forgeDiceFace = false)
        {
            // Falls back to the sprite in the base action data when the action has no sprite of
            // its own.
            if (!battleAction.BattleActionSprite)
            {
                actionSprite.sprite = battleAction.BaseBattleActionData.ActionSprite;
            }
            else
            {
                actionSprite.sprite = battleAction.BattleActionSprite;
            }
            ToggleActionSprite(true);
            actionDescriptionText.gameObject.SetActive(true);
            BaseBattleActionData battleActionData = battleAction.BaseBattleActionData;



            nameText.SetText(GetTintedDescriptionPurifyCorrupt(battleAction.GetActionName()));
            AdjustNameTextSize(nameText);

            int eclipseRestrictionAmount = 0;
            // The difference between the modified and base values is the eclipse restriction. For
            // example, a modified value of 7 on a base of 5 gives 2, and equal values leave it at
            // 0.
            if (modifiedActionAmount != actionAmount)
            {
                eclipseRestrictionAmount = modifiedActionAmount - actionAmount;
            }

            string description = battleActionData.GetActionDescription(actionAmount, eclipseRestrictionAmount, battleAction, addTimelessTag, dice, firstActionIsRerollAction, false, forgeDiceFace);

            // Both delegates capture the local description and reassign it, so whichever one runs
            // second works on the output of the first.
            System.Action tintWithActionFaceFunction = delegate
            {
                // Tints each referenced action face's name in turn, so one description can carry
                // several highlighted action names.
                if(battleActionData.ActionFaceForDescriptions.Length > 0)
                {
                    for (int i = 0; i < battleActionData.ActionFaceForDescriptions.Length; i++)
                    {
                        description = GetTintedDescriptionWithBattleActionAsTag(description, battleActionData.ActionFaceForDescriptions[i].BattleAction);
                    }
                }
            };
            
            System.Action tintWithEffectAndTagsFunction = delegate
            {
                description = GetTintedDescriptionWithTags(description, battleActionData.Effects, battleActionData.GetTags(true, null, battleAction));
            };

            // Order matters because each tint pass rewrites the text. Running tags first or action
            // names first can change which words the later pass still matches.
            if (battleActionData.TintEffectsAndTagsBeforeActionFaceForDescriptions)
            {
                tintWithEffectAndTagsFunction.Invoke();
                tintWithActionFaceFunction.Invoke();
            }
            else
            {
                tintWithActionFaceFunction.Invoke();
                tintWithEffectAndTagsFunction.Invoke();
            }
            //need to do this after all the tints

            description = GetTintedDescriptionPurifyCorrupt(description);

            descriptionText.SetText(description);
        }

        

        /// <summary>
        /// Shows only a name taken from the node's button label. The header, icon and description
        /// are all hidden, and the panel is left at zero alpha.
        /// </summary>
        public void InitializeOnlyNameActionDescriptionPanel(NodeViewData nodeViewData)
        {
            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);
            actionNameText.SetText(nodeViewData.ButtonName);
            AdjustNameTextSize(actionNameText);
            actionDescriptionText.gameObject.SetActive(false);
            SetAlphaToZero();
        }

        /// <summary>
        /// Adjusts the name's line breaks and then, one frame later, its height from the rendered
        /// line count. Auto sizing is turned off until that later callback turns it back on.
        /// </summary>
        private void AdjustNameTextSize(TextMeshProUGUI nameText)
        {
            nameText.enableAutoSizing = false;

            // Languages flagged to ignore line breaks keep the name exactly as written and only
            // get the height pass.
            if (LanguagesIndexes.IsIgnoreLineBreakOnEffectFeedback() == false)
            {
                // Splits on single spaces and records words shorter than 3 characters. Only one
                // such short word, found at the very end, triggers the rewrite.
                string[] splittedText = nameText.text.Split(' ');
                List<int> shortSizeWordIndex = new();

                for (int i = 0; i < splittedText.Length; i++)
                {
                    if (splittedText[i].Length < 3)
                    {
                        shortSizeWordIndex.Add(i);
                    }
                }

                // Example: "Great Holy Ox" has only "Ox" as a short word, at the last index, so it
                // becomes "Great" plus a newline, then "Holy", a localized space and "Ox". This
                // keeps the short last word on the same line as the word before it. A name with
                // two short words, or one short word that is not last, is left unchanged.
                if (shortSizeWordIndex.Count == 1 && shortSizeWordIndex.First() == splittedText.Length - 1)
                {
                    string text = "";
                    string space = LocalizationManager.Instance.GetLocalizedSpace();

                    for (int i = 0; i < splittedText.Length; i++)
                    {
                        if (i == splittedText.Length - 1)
                        {
                            text += splittedText[i];
                        }
                        else if (i == splittedText.Length - 2)
                        {
                            text += splittedText[i] + space;
                        }
                        else
                        {
                            text += splittedText[i] + '\n';
                        }
                    }

                    nameText.SetText(text);
                }
            }

            // Waits a frame so TextMeshPro has laid out the new text and textInfo.lineCount
            // reflects it.
            InvokeAlternatives.InvokeAfterFrame(this, delegate
            {
                float newXSize = 0;
                // The value chosen here is written to the rect's height (sizeDelta.y): 4 lines
                // give 190, 3 give 150, 2 give 110, and any other count, including 1 or more than
                // 4, gives 80.
                if (nameText.textInfo.lineCount == 4)
                {
                    newXSize = 190;
                }
                else if (nameText.textInfo.lineCount == 3)
                {
                    newXSize = 150;
                }
                else if (nameText.textInfo.lineCount == 2)
                {
                    newXSize = 110;
                }
                else
                {
                    newXSize = 80;
                }

                RectTransform textRectTransform = nameText.rectTransform;
                textRectTransform.sizeDelta = new Vector2(textRectTransform.sizeDelta.x, newXSize);
                // Auto sizing is turned back on only after the height is set, so the font fits
                // inside the new box before the layout is rebuilt.
                nameText.enableAutoSizing = true;
                LayoutRebuilder.ForceRebuildLayoutImmediate(nameText.rectTransform);
            });
        }

        /// <summary>
        /// Shows or hides the icon holder and, on non-tag panels, widens the name to 545 without
        /// the icon or narrows it to 460 with it, keeping the current height.
        /// </summary>
        private void ToggleActionSprite(bool value)
        {
            actionSpriteHolder.SetActive(value);

            if (tagDescriptionInstance == false)
            {
                //adjust text size
                actionNameRectTransform.sizeDelta = new Vector2(value == true ? actionNameTextXSizeWithIcon : actionNameTextXSizeWithoutIcon, actionNameRectTransform.sizeDelta.y);
            }
        }

        /// <summary>
        /// The flag is passed through to TintWordHandler, and only the omen path sets it from data.
        /// </summary>
        private string GetTintedDescriptionWithTags(string description, Effect[] effects, Tag[] tags, bool tintWholeWordOnlyGerman = false)
        {
            return tintWordHandler.GetTintedDescriptionWithTags(description, effects, tags, tintWholeWordOnlyGerman);
        }

        /// <summary>
        /// Applies the purify/corrupt tint. Callers run it after all other tint passes, and it is
        /// also applied to most names.
        /// </summary>
        public string GetTintedDescriptionPurifyCorrupt(string description)
        {
            return tintWordHandler.GetTintedDescriptionPurifyCorrupt(description);
        }

        /// <summary>
        /// Tints the referenced action's display name inside the description, as if it were a tag.
        /// </summary>
        private string GetTintedDescriptionWithBattleActionAsTag(string description, BattleActions.BattleAction battleAction)
        {
            return tintWordHandler.GetTintedDescription(description, battleAction.GetActionName());
        }


        /// <summary>
        /// Fills the panel from the face's second action. The timeless tag is always requested, and
        /// the reroll flag comes from whether the first action is a RerollAction. The header and
        /// alpha are not touched, so they stay as the previous call left them.
        /// </summary>
        public void InitializeSecondAction(ActionFace actionFace, Dice dice)
        {
            InitializeActionDescription(actionFace.SecondBattleAction, actionFace.SecondModifiedActionValue, actionFace.SecondActionValue, actionNameText, actionDescriptionText, true, 
                actionFace.BattleAction is BattleActions.RerollAction, dice);
        }

        /// <summary>
        /// Describes a live effect instance, using its stack amount and owner for the text. It
        /// hides the header and ends at zero alpha.
        /// </summary>
        public void UpdateEffectDescriptionText(EffectInstance effectInstance, GameObject effectOwner)
        {
            ToggleInstanceTypeText(false);

            Effect effect = effectInstance.Effect;
            actionSprite.sprite = effect.EffectSprite;
            ToggleActionSprite(true);

            //action name text

            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(effect.GetEffectName()));
            AdjustNameTextSize(actionNameText);
            string description = effect.GetEffectDescription(effectInstance.EffectAmount, effectOwner);

            // The effect's extra effects and tags are tinted before the action-face names, the
            // reverse of the optional order used for actions.
            description = GetTintedDescriptionWithTags(description, effect.ExtraEffects, effect.Tags);
            if (effect.ActionFaceForDescriptions.Length > 0)
            {
                for (int i = 0; i < effect.ActionFaceForDescriptions.Length; i++)
                {
                    description = GetTintedDescriptionWithBattleActionAsTag(description, effect.ActionFaceForDescriptions[i].BattleAction);
                }
            }

            //need to do this after all the tints
            description = GetTintedDescriptionPurifyCorrupt(description);

            actionDescriptionText.SetText(description);
            SetAlphaToZero();
        }


        /// <summary>
        /// Describes an effect without an instance, so the amount is NO_VALUE and the owner is
        /// null. Unlike the instance overload, it leaves the header and alpha as they were.
        /// </summary>
        public void UpdateEffectDescriptionText(Effect effect)
        {
            actionSprite.sprite = effect.EffectSprite;
            ToggleActionSprite(true);

            //action name text

            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(effect.GetEffectName()));
            AdjustNameTextSize(actionNameText);
            string description = effect.GetEffectDescription(EffectsValues.NO_VALUE, null);

            string tintedDescription = GetTintedDescriptionWithTags(description, effect.ExtraEffects, effect.Tags);
            if (effect.ActionFaceForDescriptions.Length > 0)
            {
                for (int i = 0; i < effect.ActionFaceForDescriptions.Length; i++)
                {
                    tintedDescription = GetTintedDescriptionWithBattleActionAsTag(tintedDescription, effect.ActionFaceForDescriptions[i].BattleAction);
                }
            }

            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(tintedDescription));
        }

        /// <summary>
        /// The icon is shown only if the tag has a sprite; otherwise it is hidden and, on non-tag
        /// panels, the name widens. The header and alpha are not changed.
        /// </summary>
        public void UpdateTagDescriptionText(Tag tag)
        {
            if (tag.TagSprite)
            {
                actionSprite.sprite = tag.TagSprite;
                ToggleActionSprite(true);
            }
            else
            {
                ToggleActionSprite(false);
            }

            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(tag.GetTagName()));
            AdjustNameTextSize(actionNameText);
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(tag.GetTagDescription()));
        }

        /// <summary>
        /// Describes an action shown as a tag. Its name goes into the localized "ActionTag" format,
        /// and the base data builds the text for the given amount.
        /// </summary>
        public void UpdateBattleActionDescriptionAsTag(BattleActions.BattleAction battleAction, int amount)
        {
            if (!battleAction.BattleActionSprite)
            {
                actionSprite.sprite = battleAction.BaseBattleActionData.ActionSprite;
            }
            else
            {
                actionSprite.sprite = battleAction.BattleActionSprite;
            }

            actionNameText.SetText(GetTintedDescriptionPurifyCorrupt(string.Format(LocalizationManager.Instance.GetLocalizedString("ActionTag"), battleAction.GetActionName())));
            AdjustNameTextSize(actionNameText);

            string description = "";

            // Timeless actions get an extra line that puts the localized timeless label into the
            // localized sentence-ending format.
            if (battleAction.Timeless == true)
            {
                string timeLessTag = Smart.Format(LocalizationManager.Instance.GetLocalizedDotAtTheEndFormat(), LocalizationManager.Instance.GetLocalizedString("Timeless_N"));
                description += "\n" + timeLessTag;
            }

            // The timeless line is appended before the purify/corrupt tint, so it is tinted along
            // with the rest of the description.
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(battleAction.BaseBattleActionData.GetActionDescription(amount, battleAction, false) + description));
        }


        /// <summary>
        /// Compared with InitializeStarAbility, this shows the icon and writes the name without the
        /// purify/corrupt tint.
        /// </summary>
        public void UpdateStarAbilityDescriptionText(StarAbility starAbility)
        {
            actionSprite.sprite = starAbility.StarAbilitySprite;
            ToggleActionSprite(true);

            actionNameText.SetText(starAbility.GetLocalizedName(false));
            AdjustNameTextSize(actionNameText);
            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(starAbility.GetLocalizedDescription()));
        }

        /// <summary>
        /// Builds a button tooltip and, for keyboard users, its key glyphs. A firstValue above -1
        /// is put into the description through SmartFormat, so the default of -1 skips formatting,
        /// while 0 is still inserted.
        /// </summary>
        public void InitializeButtonDescription(ButtonDescriptionData buttonDescriptionData, int firstValue = -1)
        {
            // Glyphs are shown only when no joystick is in use and the data allows and does not
            // hide the prompt. In every other case they are hidden, but only on buttons flagged as
            // having a prompt.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                if (buttonDescriptionData.CanShowButtonPrompt() == true && buttonDescriptionData.HideJoystickKeyboardPrompt == false)
                {

                    if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt == true)
                    {
                        joystickKeyboardGlyph.gameObject.SetActive(true);
                        joystickKeyboardGlyph.InitializeExternal(buttonDescriptionData.ActionName);

                        if (buttonDescriptionData.SecondButtonWithJoystickKeyboardPrompt == true)
                        {
                            secondJoystickKeyboardGlyph.gameObject.SetActive(true);
                            // The second glyph's text container is rebuilt after it is switched
                            // on, so its size is current before the glyph is set up.
                            LayoutRebuilder.ForceRebuildLayoutImmediate(secondJoystickKeyboardGlyphText);
                            secondJoystickKeyboardGlyph.InitializeExternal(buttonDescriptionData.SecondActionName);
                        }
                        else
                        {
                            secondJoystickKeyboardGlyph.gameObject.SetActive(false);
                        }

                        // Rebuilds the shared parent of the glyphs so it lays out with the glyphs
                        // that are now active.
                        LayoutRebuilder.ForceRebuildLayoutImmediate(joystickKeyboardGlyph.transform.parent.GetComponent<RectTransform>());
                    }
                }
                else
                {
                    if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt == true)
                    {
                        joystickKeyboardGlyph.gameObject.SetActive(false);
                        secondJoystickKeyboardGlyph.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (buttonDescriptionData.ButtonWithJoystickKeyboardPrompt == true)
                {
                    joystickKeyboardGlyph.gameObject.SetActive(false);
                    secondJoystickKeyboardGlyph.gameObject.SetActive(false);
                }
            }

            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);
            actionDescriptionText.gameObject.SetActive(true);
            actionNameText.SetText(buttonDescriptionData.ButtonName);
            AdjustNameTextSize(actionNameText);

            // Prompt buttons shrink the name box to the rendered text width so the glyphs can sit
            // beside it. ForceMeshUpdate makes GetRenderedValues measure the text just set. The
            // height is set later by AdjustNameTextSize's next-frame callback.
            if(buttonDescriptionData.ButtonWithJoystickKeyboardPrompt == true)
            {
                actionNameText.ForceMeshUpdate();
                RectTransform actionNameTextRectTransform = actionNameText.GetComponent<RectTransform>();
                actionNameTextRectTransform.sizeDelta = new Vector2(actionNameText.GetRenderedValues().x, actionNameTextRectTransform.sizeDelta.y);
            }

            string description = buttonDescriptionData.ButtonDescription;

            if (firstValue > -1)
            {
                description = Smart.Format(description, firstValue);
            }

            description = GetTintedDescriptionWithTags(description, buttonDescriptionData.GetEffects(), buttonDescriptionData.Tags);
            // The data's post-tint step runs on the already tinted text, and the purify/corrupt
            // tint is applied after it.
            description = buttonDescriptionData.GetAfterTintingLocalizedDescription(description);

            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));

            SetAlphaToZero();
        }

        /// <summary>
        /// The header reads the localized "OverCorruption" label. The same amount is passed as both
        /// the modified and base value, so the eclipse restriction is 0, and no dice is supplied.
        /// </summary>
        public void InitializeOverCorruptedAction(OverCorruptionAction overCorruptionAction)
        {
            string overCorruptionName = LocalizationManager.Instance.GetLocalizedString("OverCorruption");
            ToggleInstanceTypeText(true, overCorruptionName);

            InitializeActionDescription(overCorruptionAction.BattleAction, overCorruptionAction.ActionAmount, overCorruptionAction.ActionAmount, actionNameText, actionDescriptionText,
                false, false, null);

            SetAlphaToZero();
        }

        public void InitializeOmenDescription(OmenData omenData,OmenInstance omenInstance)
        {
            actionDescriptionText.gameObject.SetActive(true);
            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);

            string ownerName = "";

            // The owner label comes from the event blessing name for event tiers, a localized
            // neutral label when Character.CharacterEnum is true, and the character's own
            // localized name otherwise.
            if (omenData.OmenTier.EventTier)
            {
                ownerName = LocalizationManager.Instance.GetLocalizedString(omenData.OmenTier.EventBlessingNameID);
            }
            else if(omenData.Character.CharacterEnum)
            {
                ownerName = LocalizationManager.Instance.GetLocalizedNeutral();
            }
            else
            {
                ownerName = omenData.Character.LocalizedCharacterName;
            }


            // The same owner format is applied twice when there is a chapter-appearance text:
            // first to the name and owner, then to that result and the chapter text.
            string langMod = string.Format(LocalizationManager.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), omenData.GetOmenName(), ownerName);

            string chapterAppearance = omenData.GetChapterAppearanceText();
            if (chapterAppearance != "")
            {
                langMod = string.Format(LocalizationManager.Instance.GetLocalizedDiceTypeCharacterOwnerFormatt(), langMod, chapterAppearance);
            }

            actionNameText.SetText(langMod);

            // The muted suffix is added only for an existing instance opened from the compendium
            // whose omen data is marked MuteForMod.
            if (omenInstance != null && omenData.MuteForMod == true && omenInstance.Compendium == true)
            {
                actionNameText.text += LocalizationManager.Instance.GetLocalizedSpace() + LocalizationManager.Instance.GetLocalizedMuted();
            }

            AdjustNameTextSize(actionNameText);
            string description = omenData.OmenConvertedDescription();

            // The linked action's effects and tags are always tinted. Its name is tinted too only
            // when it is shown as a tag, before or after the tags depending on
            // TintBattleActionBeforeEffectsAndTags.
            if (omenData.EnableBattleAction)
            {
                BaseBattleActionData battleActionData = omenData.BattleAction.BaseBattleActionData;

                if (omenData.EnableBattleActionAsTag == true)
                {
                    if (omenData.TintBattleActionBeforeEffectsAndTags)
                    {
                        description = GetTintedDescriptionWithBattleActionAsTag(description, omenData.BattleAction);
                        description = GetTintedDescriptionWithTags(description, battleActionData.Effects, battleActionData.GetTags(false, null, null), omenData.TintWholeWordOnlyGerman);
                    }
                    else
                    {
                        description = GetTintedDescriptionWithTags(description, battleActionData.Effects, battleActionData.GetTags(false, null, null), omenData.TintWholeWordOnlyGerman);
                        description = GetTintedDescriptionWithBattleActionAsTag(description, omenData.BattleAction);
                    }
                }
                else
                {
                    description = GetTintedDescriptionWithTags(description, battleActionData.Effects, battleActionData.GetTags(false, null, null), omenData.TintWholeWordOnlyGerman);
                }
            }

            // The omen's own effects and tags, and then its referenced action-face names, are
            // tinted after any linked action.
            description = GetTintedDescriptionWithTags(description, omenData.Effects, omenData.Tags, omenData.TintWholeWordOnlyGerman);

            for (int i = 0; i < omenData.ActionFaceForDescriptions.Length; i++)
            {
                description = GetTintedDescriptionWithBattleActionAsTag(description, omenData.ActionFaceForDescriptions[i].BattleAction);
            }

            // Omens that have a good and a bad action also get both actions' effects and tags
            // tinted, good first.
            if (omenData is GainSomethingWithDrawBackOmenData)
            {
                GainSomethingWithDrawBackOmenData drawBackOmenData = omenData as GainSomethingWithDrawBackOmenData;
                BaseBattleActionData goodBattleActionData = drawBackOmenData.GoodEffectAction.BaseBattleActionData;
                BaseBattleActionData badBattleActionData = drawBackOmenData.BadEffectAction.BaseBattleActionData;

                description = GetTintedDescriptionWithTags(description, goodBattleActionData.Effects, goodBattleActionData.GetTags(false, null, null), omenData.TintWholeWordOnlyGerman);
                description = GetTintedDescriptionWithTags(description, badBattleActionData.Effects, badBattleActionData.GetTags(false, null, null), omenData.TintWholeWordOnlyGerman);

            }


            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));
            SetAlphaToZero();
        }

        /// <summary>
        /// Unlike UpdateStarAbilityDescriptionText, this hides the header and icon, asks for the
        /// name with true, and tints the ability's effects and tags.
        /// </summary>
        public void InitializeStarAbility(StarAbility starAbility)
        {
            ToggleInstanceTypeText(false);
            ToggleActionSprite(false);

            actionNameText.SetText(starAbility.GetLocalizedName(true));
            AdjustNameTextSize(actionNameText);
            string description = GetTintedDescriptionWithTags(starAbility.GetLocalizedDescription(), starAbility.Effects, starAbility.Tags);

            actionDescriptionText.SetText(GetTintedDescriptionPurifyCorrupt(description));

            SetAlphaToZero();
        }

        [Button]
        public void SetAlphaToZero()
        {
            if (noAnimation)
            {
                gameObject.SetActive(false);
                return;
            }

            if (enableCanvasGroup)
            {
                canvasGroup.alpha = 0;
                gameObject.SetActive(true);

                if (enableActionDescriptionInstanceExtraTags)
                {
                    actionDescriptionInstanceExtraTags.SetAlphaToZero();
                }
            }
        }

        [Button]
        public void SetAlphaToOne()
        {
            if (noAnimation)
            {
                gameObject.SetActive(true);
                return;
            }

            if (enableCanvasGroup)
            {
                canvasGroup.alpha = 1;
                gameObject.SetActive(true);

                if (enableActionDescriptionInstanceExtraTags)
                {
                    actionDescriptionInstanceExtraTags.SetAlphaToOne();
                }
            }
        }

        /// <summary>
        /// Fades the canvas group toward 1 or 0. With noAnimation it simply switches the object on
        /// or off.
        /// </summary>
        public void Fade(bool fadeIn)
        {
            if (noAnimation)
            {
                gameObject.SetActive(fadeIn);
                return;
            }

            if (enableCanvasGroup)
            {
                // Unity cannot start a coroutine on an inactive object, so a panel that is not
                // active in the hierarchy is skipped without fading. SetAlphaToZero keeps the
                // object active for this reason.
                if (!gameObject.activeInHierarchy)
                {
                    return;
                }

                float alpha = fadeIn == true ? 1 : 0;

                StartCoroutine(canvasGroup.FadeCanvasGroupCoroutine(fadeDuration, alpha, fadeCurve, true));

                // The extra-tags panel gets its own Fade call, so its activeInHierarchy check and
                // timing follow its own settings.
                if (enableActionDescriptionInstanceExtraTags)
                {
                    actionDescriptionInstanceExtraTags.Fade(fadeIn);
                }
            }
        }
    }
}
