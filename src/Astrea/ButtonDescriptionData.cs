/*
 * Stores per-button tooltip data as a ScriptableObject asset and rebuilds the localized name and
 * description on every property read. Each text is resolved in a fixed order. A raw string is used
 * when localization is ignored. Otherwise a custom data asset or the LocalizationManager supplies
 * it, keyed by an alternate ID or by buttonName plus a suffix. Subclasses override
 * ButtonDescription, the lookup methods and the clickable, prompt, effects and tags hooks to add
 * runtime values. The prompt fields are only stored and exposed here.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ButtonDescriptionData", menuName = "Data/UIDescriptionData/ButtonDescriptionData", order = 0)]
    public class ButtonDescriptionData : ScriptableObject
    {
        /// <summary>
        /// Localization key for the joystick word that GetLocalizedClickInputString returns instead
        /// of the click text.
        /// </summary>
        const string pressSelectID = "PressSelect";

        [SerializeField] protected string buttonName;
        [SerializeField] private bool tooltipUpAlignment = true;
        [SerializeField] private bool tooltipCenterAlignment = false;

        /// <summary>
        /// Each of these two flags hides the other in the inspector, so only one of them can be
        /// turned on from the editor. The suffix flag only matters while localization is in use.
        /// </summary>
        [SerializeField, HideIf(nameof(ignoreName_NEnding))] private bool ignoreNameLocalization = false;
        [SerializeField, ShowIf(nameof(ignoreNameLocalization))] private string nameWithoutLocalization;
        [SerializeField, HideIf(nameof(ignoreNameLocalization))] private bool ignoreName_NEnding = false;
        [SerializeField] private bool useDifferentIDForName;
        [SerializeField, ShowIf(nameof(useDifferentIDForName))] private string differentIDForName;
        [SerializeField] private bool enableCustomButtonName = false;
        [SerializeField, ShowIf(nameof(enableCustomButtonName))] private CustomButtonNameData customButtonNameData;

        [SerializeField, HideIf(nameof(ignoreDescription_DEnding))] private bool ignoreDescriptionLocalization = false;
        [SerializeField, ShowIf(nameof(ignoreDescriptionLocalization))] private string descriptionWithoutLocalization;
        [SerializeField, HideIf(nameof(ignoreDescriptionLocalization))] private bool ignoreDescription_DEnding = false;
        [SerializeField] private bool useDifferentIDForDescription;
        [SerializeField, ShowIf(nameof(useDifferentIDForDescription))] private string differentIDForDescription;
        [SerializeField] private bool enableCustomButtonDescription = false;
        [SerializeField, ShowIf(nameof(enableCustomButtonDescription))] private CustomButtonDescriptionData customButtonDescriptionData;

        [SerializeField] private bool buttonWithJoystickKeyboardPrompt = false;
        [SerializeField, ShowIf(nameof(buttonWithJoystickKeyboardPrompt))] private string actionName;

        [SerializeField] private bool secondButtonWithJoystickKeyboardPrompt = false;
        [SerializeField, ShowIf(nameof(secondButtonWithJoystickKeyboardPrompt))] private string secondActionName;

        [SerializeField, ShowIf(nameof(buttonWithJoystickKeyboardPrompt))] private bool hideJoystickKeyboardPrompt = false;
        /// <summary>
        /// Both text properties are recomputed on each get rather than cached, so they pick up the
        /// current input device each time.
        /// </summary>
        public string ButtonName { get => GetLocalizedName(); }
        public virtual string ButtonDescription { get => GetLocalizedDescription(); }
        public bool TooltipUpAlignment { get => tooltipUpAlignment; }
        public bool TooltipCenterAlignment { get => tooltipCenterAlignment; }
        public bool ButtonWithJoystickKeyboardPrompt { get => buttonWithJoystickKeyboardPrompt; }
        public string ActionName { get => actionName; }
        public bool SecondButtonWithJoystickKeyboardPrompt { get => secondButtonWithJoystickKeyboardPrompt; }
        public string SecondActionName { get => secondActionName; }
        public bool HideJoystickKeyboardPrompt { get => hideJoystickKeyboardPrompt; }

        [Header("Effects and Tags")]
        [SerializeField] private Effect[] effects = new Effect[0];
        [SerializeField] private Tag[] tags = new Tag[0];

        [Header("Joystick and Mouse")]
        [SerializeField] private bool enableCustomJoystickAndMountFormat = false;
        /// <summary>
        /// Goes through the virtual GetTags, so subclass overrides also apply to this property.
        /// </summary>
        public Tag[] Tags { get => GetTags(); }

        protected virtual string GetLocalizedName()
        {
            if (ignoreNameLocalization == true)
            {
                return nameWithoutLocalization;
            }

            if (enableCustomButtonName == true)
            {
                // The custom asset takes priority over useDifferentIDForName and always receives
                // buttonName with the _N suffix. For example, "Reroll" becomes "Reroll_N" and
                // differentIDForName is never used here.
                return customButtonNameData.GetLocalizedName(buttonName + (ignoreName_NEnding == true ? "" : "_N"));
            }

            if (useDifferentIDForName == true)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(differentIDForName);
            }

            // Default path. With ignoreName_NEnding false, "Reroll" becomes the key "Reroll_N";
            // with it true, the key is "Reroll" unchanged.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(buttonName + (ignoreName_NEnding == true ? "" : "_N"));
        }

        protected virtual string GetLocalizedDescription()
        {
            if (ignoreDescriptionLocalization == true)
            {
                return descriptionWithoutLocalization;
            }

            if (enableCustomButtonDescription == true)
            {
                // Unlike the name path, the alternate ID is passed to the custom asset when both
                // flags are on.
                if (useDifferentIDForDescription == true)
                {
                    return customButtonDescriptionData.GetLocalizedDescription(differentIDForDescription);
                }
                return customButtonDescriptionData.GetLocalizedDescription(buttonName + (ignoreDescription_DEnding == true ? "" : "_D"));
            }

            string description = "";
            if (useDifferentIDForDescription == true)
            {
                description = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(differentIDForDescription);
            }
            else
            {
                description = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(buttonName + (ignoreDescription_DEnding == true ? "" : "_D"));
            }

            if (enableCustomJoystickAndMountFormat == true)
            {
                // Fills placeholder {0} with the click or select word, for example turning "{0} to
                // open" into the mouse or joystick wording.
                description = Smart.Format(description, GetLocalizedClickInputString());
            }

            return description;
        }

        /// <summary>
        /// The base version returns the given text unchanged; it is virtual so derived types can
        /// replace it.
        /// </summary>
        public virtual string GetAfterTintingLocalizedDescription(string description)
        {
            return description;
        }

        /// <summary>
        /// Protected so subclasses can pass the prompt word into their own Smart.Format calls. It
        /// returns the click text for mouse and keyboard, or the PressSelect entry while a joystick
        /// is in use.
        /// </summary>
        protected string GetLocalizedClickInputString()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed == false)
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedClick();
            }
            else
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(pressSelectID);
            }
        }

        /// <summary>
        /// Default hooks: no hover reaction, always clickable, the prompt always allowed, and the
        /// serialized effects and tags arrays returned as they are.
        /// </summary>
        public virtual void OnMouseOver()
        {
            //Nothing
        }

        public virtual bool IsButtonClickable()
        {
            return true;
        }

        public virtual bool CanShowButtonPrompt()
        {
            return true;
        }

        public virtual Effect[] GetEffects()
        {
            return effects;
        }

        public virtual Tag[] GetTags()
        {
            return tags;
        }
    }
}
