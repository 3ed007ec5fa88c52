/*
 * Defines a battle action asset: its localization keys, display options, colors, tags and FMOD
 * sound events, plus the logic that turns them into a localized name, description and tag list at
 * runtime. GetActionDescription is the main entry. It picks a base text from the custom
 * description object or the localized "_D" key, appends suffix lines through
 * GetDescriptionWithModifications, then adds an optional preview line and an exhaust line. Several
 * branches read the current scene and the BattleHandler and GameStateManager singletons, so the
 * same asset yields different text and tags in and out of battle. SetupModdedBaseBattleActionData
 * switches the asset to a mode where the name and description template come from outside
 * localization.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia.Variables;
using System.Linq;
using FMODUnity;
using FMOD.Studio;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BaseBattleActionData", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Default")]
    public class BaseBattleActionData : VFXSpawner
    {
        /// <summary>
        /// Selects the template CheckGetDescriptionWithPurifyPreview uses. The NORMAL values format
        /// one preview amount. The TIMES values put a purify or corrupt text into the localized "X
        /// times" template. OTHERACTION reuses otherAction's text, and CUSTOM hands the whole line
        /// to previewDescription.
        /// </summary>
        public enum PreviewDescriptionType
        {
            NORMALPURIFY,
            NORMALCORRUPT,
            TIMESPURIFY,
            TIMESCORRUPTION,
            OTHERACTION,
            CUSTOM
        }

        [Header("Battle Action Data")]
        [HorizontalLine(2, EColor.Black)]
        [ShowAssetPreview(64, 64)] public Sprite ActionSprite;

        /// <summary>
        /// Base localization key: "_N" is appended for the name key and "_D" for the description
        /// key, so an ID of "Attack" reads "Attack_N" and "Attack_D".
        /// </summary>
        [SerializeField]
        private string actionID;
        public string ActionID { get 
            { return actionID; } }
        private string actionIDName { get
            { return actionID + "_N"; } }
        public string ActionIDName 
        { get 
            { return actionIDName; } 
        }
        /// <summary>
        /// Returns a localization key, not localized text; GetLocalizedActionDescription resolves
        /// it.
        /// </summary>
        public string ActionIDDescription 
        { get 
            { return GetActionID(); } 
        }
        /// <summary>
        /// When set, customActionIDDescription replaces the whole "_D" key instead of being
        /// combined with actionID.
        /// </summary>
        [SerializeField]
        private bool enableCustomActionIDDescription;
        [SerializeField, ShowIf(nameof(enableCustomActionIDDescription))]
        private string customActionIDDescription;
        /// <summary>
        /// Only GetActionNameForDescription reads this override; GetActionName keeps using the "_N"
        /// key.
        /// </summary>
        [SerializeField]
        private bool enableCustomActionIDNameForDescription;
        [SerializeField, ShowIf(nameof(enableCustomActionIDNameForDescription))]
        private string customActionIDNameForDescription;

        [Header("Name")]
        [SerializeField]
        private bool disableTargetOnName;
        /// <summary>
        /// When set, GetActionName returns customBattleActionName's result directly, skipping both
        /// the unforgeable and target formatting, so that object must be assigned.
        /// </summary>
        [SerializeField]
        private bool enableCustomName;
        [ShowIf(nameof(enableCustomName))]
        public CustomBattleActionName customBattleActionName;

        [Header("Description")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField]
        private bool enableCustomDescription;
        public bool EnableCustomDescription 
        { 
            get 
            { return enableCustomDescription; } 
        }
        [ShowIf(nameof(enableCustomDescription))]
        public CustomBattleActionDescription customBattleActionDescription;

        /// <summary>
        /// Master switch for the preview line; every preview type reads previewDescription, so it
        /// must be assigned whenever this is on.
        /// </summary>
        [SerializeField]
        private bool actionWithPreviewDescription;
        [SerializeField, ShowIf(nameof(actionWithPreviewDescription))]
        private PreviewDescription previewDescription;
        [SerializeField, ShowIf(nameof(actionWithPreviewDescription))]
        private PreviewDescriptionType previewDescriptionType;
        /// <summary>
        /// Only consulted inside a battle scene while the game is in the reward or map state;
        /// outside a battle scene the preview is never shown regardless of this flag.
        /// </summary>
        [SerializeField, ShowIf(nameof(actionWithPreviewDescription))]
        private bool showPreviewDescriptionEvenOutsideOfBattles;
        /// <summary>
        /// Shown and used only when previewDescriptionType is OTHERACTION.
        /// </summary>
        [SerializeField, ShowIf(nameof(otherActionPreviewDescriptionType))]
        private Astrea.BattleActions.BattleAction otherAction;
        private bool otherActionPreviewDescriptionType
        {
            get { return previewDescriptionType == PreviewDescriptionType.OTHERACTION; }
        }
        /// <summary>
        /// With OTHERACTION, chooses the "ApplyEffectPreview" template (preview amount plus
        /// otherAction's name) over otherAction's own full description.
        /// </summary>
        [SerializeField, ShowIf(nameof(otherActionPreviewDescriptionType))]
        private bool applyEffectOnAnyTarget;

        [Header("Misc")]
        [HorizontalLine(2, EColor.Black)]
        public bool enableColorReference;
        [HideIf(nameof(enableColorReference))]
        [AllowNesting]
        public Color ActionColor = Color.white;
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
        public bool EnableColorReference { get 
            { return enableColorReference; } }
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
        [ShowIf(nameof(enableColorReference))]
        [AllowNesting]
        public ColorReference colorReference;
        
        public bool ApplyColorToActionIcon = false;

        [SerializeField]
        private List<BattleActionInteractionEnum> battleActionInteractionEnums = new List<BattleActionInteractionEnum>();
        public List<BattleActionInteractionEnum> BattleActionInteractionEnums 
        { get
            { return battleActionInteractionEnums; } 
        }
        /// <summary>
        /// An action counts as mandatory if its list holds either CORRUPT or MANDATORY.
        /// </summary>
        private List<BattleActionInteractionEnum> mandatoryBattleActionInteractionEnums = new List<BattleActionInteractionEnum>() { BattleActionInteractionEnum.CORRUPT, 
            BattleActionInteractionEnum.MANDATORY };
        public bool HasBattleActionInteractionEnum(BattleActionInteractionEnum battleActionInteractionEnum) 
        { 
            return battleActionInteractionEnums.Contains(battleActionInteractionEnum); 
        }
        /// <summary>
        /// Scans the action's own list against the mandatory pair; an empty list returns false.
        /// </summary>
        public bool HasMandatoryBattleActionInteractionEnum() 
        {
            for (int i = 0; i < battleActionInteractionEnums.Count; i++)
            {
                if (mandatoryBattleActionInteractionEnums.Contains(battleActionInteractionEnums[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// These arrays and the ordering flags below are only read through their properties here;
        /// GetTags uses the tags array alone.
        /// </summary>
        [Header("Tags")]
        [SerializeField]
        ActionFaceForDescription[] actionFaceForDescriptions = new ActionFaceForDescription[] { };
        [SerializeField]
        Effect[] effects = new Effect[] { };
        [SerializeField]
        Tag[] tags = new Tag[] { };
        [SerializeField]
        private bool showEffectsAndTagsBeforeActionFaceForDescriptions;
        [SerializeField]
        private bool showTagsBeforeEffectsForDescriptions;
        [SerializeField]
        private bool tintEffectsAndTagsBeforeActionFaceForDescriptions;

        public ActionFaceForDescription[] ActionFaceForDescriptions { 
            get 
            { return actionFaceForDescriptions; } 
        }
        public Effect[] Effects { 
            get 
            { return effects; } 
        }
        public bool ShowEffectsAndTagsBeforeActionFaceForDescriptions { 
            get 
            { return showEffectsAndTagsBeforeActionFaceForDescriptions; } 
        }
        public bool ShowTagsBeforeEffectsForDescriptions { 
            get 
            { return showTagsBeforeEffectsForDescriptions; } 
        }
        public bool TintEffectsAndTagsBeforeActionFaceForDescriptions { 
            get 
            { return tintEffectsAndTagsBeforeActionFaceForDescriptions; } 
        }

        /// <summary>
        /// Kept apart from tags and not included in GetTags' result.
        /// </summary>
        [SerializeField]
        Tag[] afterAllTagsTags = new Tag[] { };
        public Tag[] AfterAllTagsTags { 
            get 
            { return afterAllTagsTags; } 
        }

        /// <summary>
        /// Read by GetNotAffectedByDoomOrEmpowerDescription; setting both selects one combined key
        /// rather than two separate lines.
        /// </summary>
        [Header("Doom Empower Modifier")]
        [SerializeField]
        private bool notAffectedByDoom;
        [SerializeField]
        private bool notAffectedByEmpower;

        /// <summary>
        /// Each Play method below does nothing unless its matching Enable flag is set.
        /// </summary>
        [Header("SFX")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField]
        public bool EnableSFX;
        [SerializeField, ShowIf(nameof(EnableSFX))]
        private EventReference actionSFX;
        [SerializeField]
        public bool EnableSecondSFX;
        [SerializeField, ShowIf(nameof(EnableSecondSFX))]
        private EventReference actionSecondSFX;
        [SerializeField]
        public bool EnableLoopableSFX;
        [SerializeField, ShowIf(nameof(EnableLoopableSFX))]
        private EventReference actionLoopableSFX;
        [SerializeField]
        public bool EnableSFXWithParameter;
        [SerializeField, ShowIf(nameof(EnableSFXWithParameter))]
        private EventReference SFXWithParameter;

        [Header("Debug")]
        [SerializeField]
        private bool dontShowOnDebugList = false;
        public bool DontShowOnDebugList { 
            get 
            { return dontShowOnDebugList; } 
        }

        /// <summary>
        /// Held on the asset itself, so every user of this asset shares these stored instances; the
        /// loopable one is passed by reference so SFXHandler can fill and later stop it.
        /// </summary>
        private FMOD.Studio.EventInstance loopableEventInstance;
        private FMOD.Studio.EventInstance sfxWithParameterEventInstance;

        /// <summary>
        /// Set only by SetupModdedBaseBattleActionData; while true the name is the action's object
        /// name and the description template is moddedDescription.
        /// </summary>
        private bool modded = false;
        private string moddedDescription;

        /// <summary>
        /// Resolution order: modded name, then custom name object, then the localized "_N" text.
        /// The unforgeable and target wrappings are exclusive (else-if), so an unforgeable action
        /// never also shows its target name. Each wrapper is a localized template whose {0}
        /// receives the plain name, e.g. a template "{0} (Unforgeable)" around "Attack".
        /// </summary>
        public string GetActionName(BattleActions.BattleAction battleAction)
        {
            if (modded)
                return battleAction.name;

            if (enableCustomName)
            {
                return customBattleActionName.GetActionName(battleAction);
            }

            string name = GetLocalizedString(actionIDName);

            if (battleAction.NonForgeable && !battleAction.DontAddUnforgeableToName)
            {
                name = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedUnforgeable(), name);
            }
            else if (battleAction.TargetData != null 
                && !disableTargetOnName 
                && battleAction.TargetData.EnableTargetNameID)
            {
                name = Smart.Format(GetLocalizedString(battleAction.TargetData.TargetNameID), name);
            }

            return name;
        }
        /// <summary>
        /// Returns a key, not text: the custom key when enabled, otherwise actionID plus "_D".
        /// </summary>
        public string GetActionID() 
        {
            if (enableCustomActionIDDescription)
            {
                return customActionIDDescription;
            }

            return actionID + "_D"; 
        }
        /// <summary>
        /// Ignores modded and enableCustomName, always returning localized text for either the
        /// custom key or the "_N" key.
        /// </summary>
        public string GetActionNameForDescription()
        {
            string actionID = "";

            if (enableCustomActionIDNameForDescription)
            {
                actionID = customActionIDNameForDescription;
            }
            else
            {
                actionID = actionIDName;
            }

            return GetLocalizedString(actionID);
        }
        /// <summary>
        /// Assembles the text in a fixed order: base text, suffix lines (and the reroll wrapper),
        /// preview line, then exhaust line. A bonus above zero uses the "total(base+bonus)" string:
        /// amount 3 and bonus 2 give "5(3+2)" for both the base text and the preview. A zero or
        /// negative bonus takes the plain path, where amount -1 is shown as the localized X.
        /// </summary>
        public virtual string GetActionDescription(int amount, int bonusAmount, BattleActions.BattleAction battleAction,
            bool addTimelessTag, Dice dice = null, bool firstActionIsRerollAction = false, bool noRefreshedActionDescription = true,
            bool forgeDiceFace = false)
        {
            string description = "";

            if (bonusAmount > 0)
            {
                description = GetDescriptionWithBonusAmount(amount, bonusAmount, battleAction);
                description = GetDescriptionWithModifications(description, battleAction, addTimelessTag, firstActionIsRerollAction, noRefreshedActionDescription,
                    dice, forgeDiceFace);
                description += CheckGetDescriptionWithPurifyPreview(GetAmountModifiedString(amount, bonusAmount), battleAction);
            }
            else
            {
                description = GetAmountDescriptionNoBonusAmount(amount, battleAction);
                description = GetDescriptionWithModifications(description, battleAction, addTimelessTag, firstActionIsRerollAction, noRefreshedActionDescription,
                    dice, forgeDiceFace);
                description += CheckGetDescriptionWithPurifyPreview(amount.ToString(), battleAction);
            }

            return description + GetOncePerBattleDescription(battleAction);
        }
        /// <summary>
        /// Both branches receive the same "total(base+bonus)" string, so custom descriptions must
        /// parse it themselves (see CustomBattleActionDescriptionSpecifics).
        /// </summary>
        private string GetDescriptionWithBonusAmount(int amount, int bonusAmount, BattleActions.BattleAction battleAction) 
        {
            if (enableCustomDescription)
                return customBattleActionDescription.GetActionDescription(GetAmountModifiedString(amount, bonusAmount), battleAction);

            return Smart.Format(GetLocalizedActionDescription(),
            GetAmountModifiedString(amount, bonusAmount));
        }
        /// <summary>
        /// Order matters: the timeless check searches the text built so far to avoid a duplicate
        /// line. The reroll wrapper runs last so it encloses the base text and all suffixes, but
        /// not the preview or exhaust lines added afterwards.
        /// </summary>
        private string GetDescriptionWithModifications(string description,
            BattleActions.BattleAction battleAction,
            bool addTimelessTag, bool firstActionIsRerollAction, 
            bool noRefreshedActionDescription,
            Dice dice, bool forgeDiceFace) 
        {
            description += GetToDrawPoolOnDisposeActionDescription(battleAction);
            description += GetNotAffectedByDoomOrEmpowerDescription(battleAction);
            description += GetUnforgeableActionDescription(battleAction);
            if (!noRefreshedActionDescription) description += GetRefreshedActionDescription();
            if (addTimelessTag)
                description += GetTimelessActionDescription(description, dice, battleAction.Timeless, forgeDiceFace);
            if (firstActionIsRerollAction)
                description = RerollAtLeastOneDieFormattedDescription(description);
            return description;
        }
        /// <summary>
        /// In modded mode the stored string is returned as is and still serves as a Smart.Format
        /// template for the callers.
        /// </summary>
        protected string GetLocalizedActionDescription() 
        {
            if (modded)
                return moddedDescription;

            return GetLocalizedString(ActionIDDescription);
        }
        /// <summary>
        /// Amount 4 with bonus 3 gives "7(4+3)"; with a bonus of 0 or less only "4" is returned,
        /// with no parentheses.
        /// </summary>
        protected string GetAmountModifiedString(int amount, int bonusAmount) 
        { 
            if (bonusAmount > 0)
                return $"{amount + bonusAmount}({amount}+{bonusAmount})";

            return amount.ToString();
        }
        /// <summary>
        /// Amount -1 means the value is unknown. Templates containing "{0" (which also matches
        /// "{0:...}" options) are formatted with 99999, and that text is then replaced by the
        /// localized X, e.g. "Deal {0} damage" becomes "Deal 99999 damage" and then shows X in
        /// place of the number. A template without "{0" is returned unformatted.
        /// </summary>
        private string GetAmountDescriptionNoBonusAmount(int amount, BattleActions.BattleAction battleAction) 
        {

            if (enableCustomDescription)
                return customBattleActionDescription.GetActionDescription(amount.ToString(), battleAction);

            string actionID = GetLocalizedActionDescription();

            if (amount == -1)
            {
                if (actionID.Contains("{0"))
                {
                    actionID = Smart.Format(actionID, 99999);
                    actionID = actionID.Replace("99999",
                        ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX());
                }
                return actionID;
            }

            return Smart.Format(actionID, amount);
        }
        /// <summary>
        /// Returns empty unless the preview is enabled and a battle scene is loaded in a state
        /// other than unlockables; the reward and map states also return empty unless
        /// showPreviewDescriptionEvenOutsideOfBattles is set.
        /// </summary>
        private string CheckGetDescriptionWithPurifyPreview(string amountModified, BattleActions.BattleAction battleAction) 
        {
            if (!actionWithPreviewDescription)
                return "";

            if (GameScenesUtils.IsBattleScene())
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerUnlockablesState)
                    return "";

                if (!showPreviewDescriptionEvenOutsideOfBattles &&
                    (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState ||
                    ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState))
                    return "";
            }
            else
                return "";

            string previewDescription = "";
            // NORMALPURIFY is handled by a standalone if; the else-if chain that follows matches
            // none of its branches for that value, so its result stands.
            if (previewDescriptionType == PreviewDescriptionType.NORMALPURIFY)
            {
                previewDescription = Smart.Format(GetLocalizedString("Purify_D"), this.previewDescription.GetPreviewAmount(amountModified,
                    battleAction));
            }
            if (previewDescriptionType == PreviewDescriptionType.NORMALCORRUPT)
            {
                previewDescription = Smart.Format(GetLocalizedString("Corrupt_D"), this.previewDescription.GetPreviewAmount(amountModified,
                    battleAction));
            }
            else if (previewDescriptionType == PreviewDescriptionType.TIMESPURIFY)
            {
                // The inner call formats the purify text with the raw amount; the outer "X times"
                // template then receives that text and the times count from previewDescription.
                previewDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedXTimes(),
                    Smart.Format(GetLocalizedString("Purify_D"), amountModified), this.previewDescription.GetTimesPreviewAmount(
                        amountModified, battleAction)).RemoveLast();
            }
            else if (previewDescriptionType == PreviewDescriptionType.TIMESCORRUPTION)
            {
                previewDescription = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedXTimes(),
                    Smart.Format(GetLocalizedString("Corrupt_D"), amountModified), this.previewDescription.GetTimesPreviewAmount(
                        amountModified, battleAction)).RemoveLast();
            }
            else if (previewDescriptionType == PreviewDescriptionType.OTHERACTION)
            {
                if (applyEffectOnAnyTarget)
                {
                    previewDescription = Smart.Format(GetLocalizedString("ApplyEffectPreview"), this.previewDescription.GetPreviewAmount(amountModified,
                    battleAction), otherAction.GetActionNameForDescription());
                }
                else
                {
                    // Passes the preview amount as otherAction's amount through the short
                    // overload, so otherAction's own suffix and exhaust lines are built as well.
                    previewDescription = otherAction.GetActionDescription(this.previewDescription.GetPreviewAmount(amountModified,
                    battleAction)).RemoveLast();
                }
            }
            else if (previewDescriptionType == PreviewDescriptionType.CUSTOM)
            {
                previewDescription = this.previewDescription.GetCustomPreviewDescription(amountModified,
                    battleAction);
            }

            // Uses string.Format rather than Smart.Format, so the localized preview template may
            // only contain standard composite placeholders such as {0}.
            return string.Format("\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPreviewDescription(), previewDescription);
        }

        /// <summary>
        /// Shorthand with no bonus, no timeless tag, no dice and no reroll wrapper; only the
        /// refreshed-line switch is passed through.
        /// </summary>
        public virtual string GetActionDescription(int amount, BattleActions.BattleAction battleAction, bool noRefreshedActionDescription = true) 
        {
            return GetActionDescription(amount, 0, battleAction, false,
                null, false, noRefreshedActionDescription);
        }

        /// <summary>
        /// Once-per-battle actions get the localized "Exhaust_N" text plus a period on its own
        /// line, after the preview line.
        /// </summary>
        private string GetOncePerBattleDescription(BattleActions.BattleAction battleAction) 
        {
            string onceABattleString = "";
            if (battleAction.OncePerBattle)
            {
                onceABattleString = "\n" + GetLocalizedString("Exhaust_N") + ".";
            }
            return onceABattleString;
        }
        /// <summary>
        /// Both flags give the single "NotAffectedByDoomEmpower" line; one flag gives its own key;
        /// neither adds nothing.
        /// </summary>
        private string GetNotAffectedByDoomOrEmpowerDescription(BattleActions.BattleAction battleAction) 
        {
            string notAffected = "";

            if (notAffectedByDoom && notAffectedByEmpower)
                notAffected = "NotAffectedByDoomEmpower";
            else if (notAffectedByDoom)
                notAffected = "NotAffectedByDoom";
            else if (notAffectedByEmpower)
                notAffected = "NotAffectedByEmpower";

            if (notAffected != "")
                return "\n" + GetLocalizedString(notAffected);

            return "";
        }

        /// <summary>
        /// The localized unforgeable tag name is wrapped in the localized "dot at the end" template
        /// and put on a new line.
        /// </summary>
        private string GetUnforgeableActionDescription(BattleActions.BattleAction battleAction) 
        {
            if (battleAction.NonForgeable)
            {
                var unforgeableDesc = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(),
                        ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedUnforgeableTagName(false));

                return "\n" + unforgeableDesc;
            }

            return "";
        }
        private string GetToDrawPoolOnDisposeActionDescription(BattleActions.BattleAction battleAction) 
        {
            if (battleAction.ToDrawPoolOnDisposeAction)
            {
                return "\n" + GetLocalizedString("ToDrawPoolOnDisposeAction");
            }

            return "";
        }
        /// <summary>
        /// There are three triggers, tried in order: a timeless action shown on a forge die face;
        /// in battle, an action instance being described whose owner is not a companion and whose
        /// DisableDiscard is set (whatever the timeless flag); and a timeless action on a
        /// PlayerDice. The local function skips the line if the accumulated description already
        /// contains it.
        /// </summary>
        private string GetTimelessActionDescription(string description, Dice dice, bool timeless, bool forgeDiceFace)
        {
            string GetTimelessActionDescription()
            {
                var timelessDesc = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(),
                    GetLocalizedString("Timeless_N"));

                if (!description.Contains(timelessDesc))
                {
                    return "\n" + timelessDesc;
                }

                return "";
            }

            if (timeless && forgeDiceFace)
            {
                return GetTimelessActionDescription();
            }        
            if (GameScenesUtils.IsBattleScene())
            {
                if (ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance != null &&
                    ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance.DiceOwnerEnum != DiceOwnerEnum.COMPANION
                    && ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance.DisableDiscard)
                    return GetTimelessActionDescription();
            }
            if (timeless && dice != null && dice is PlayerDice)
                return GetTimelessActionDescription();

            return "";
        }
        /// <summary>
        /// Adds a line only in battle when the instance being described is a RuneInstance whose
        /// rune index is in the player's refreshedRuneIndexes; GetTags adds the matching tag under
        /// the same test.
        /// </summary>
        private string GetRefreshedActionDescription()
        {
            if (GameScenesUtils.IsBattleScene())
            {
                if (ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance != null &&
                    ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance is BattleActions.RuneInstance)
                {
                    var runeInstance = ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance as BattleActions.RuneInstance;
                    if (ReferenceSingleton<BattleHandler>.Instance.PlayerCurrentRunes.refreshedRuneIndexes.Contains(runeInstance.Rune.index))
                    {
                        var refreshDesc = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(),
                        GetLocalizedString("Refresh_N"));

                        return "\n" + refreshDesc;
                    }
                }
            }

            return "";
        }
        /// <summary>
        /// The localized "RerollAtLeastOneDie" template receives the whole description with its
        /// first letter lowercased, so the description reads as a clause inside that sentence.
        /// </summary>
        private string RerollAtLeastOneDieFormattedDescription(string description)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("RerollAtLeastOneDie"), description.LowercaseFirst());
        }
        /// <summary>
        /// Starts from a list built from the serialized tags and returns a new array. The timeless
        /// adjustments mirror GetTimelessActionDescription: companion-owned instances or
        /// CompanionDice drop the timeless tag, and non-companion instances with DisableDiscard
        /// gain it. The refreshed tag is only added when addTimelessTag is true. List.Remove drops
        /// one occurrence, so a duplicated timeless tag would leave one copy.
        /// </summary>
        public Tag[] GetTags(bool addTimelessTag, Dice dice = null, BattleActions.BattleAction battleAction = null) 
        {
            var list = tags.DuplicateAsList();

            if (battleAction != null && battleAction.NonForgeable)
            {
                // Added even when addTimelessTag is false, but only when a battleAction is
                // supplied.
                list.Add((Tag)ReferenceSingleton<LocalizationManager>.Instance.UnforgeableTag);
            }

            
            if (addTimelessTag)
            {
                var timelessTag = ReferenceSingleton<LocalizationManager>.Instance.TimelessTag;
                if (GameScenesUtils.IsBattleScene())
                {
                    BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;
                    if (battleHandler.ActionDescriptionActionInstance != null)
                    {
                        if (tags.Contains(timelessTag) && battleHandler.ActionDescriptionActionInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION)
                        {
                            list.Remove(timelessTag);
                        }
                        else if (!tags.Contains(timelessTag) && battleHandler.ActionDescriptionActionInstance.DiceOwnerEnum != DiceOwnerEnum.COMPANION
                            && battleHandler.ActionDescriptionActionInstance.DisableDiscard)
                        {
                            list.Add(timelessTag);
                        }

                        if (battleHandler.ActionDescriptionActionInstance is BattleActions.RuneInstance)
                        {
                            var runeInstance = battleHandler.ActionDescriptionActionInstance as BattleActions.RuneInstance;
                            if (battleHandler.PlayerCurrentRunes.refreshedRuneIndexes.Contains(runeInstance.Rune.index))
                            {
                                list.Add(ReferenceSingleton<BattleHandler>.Instance.RefreshedTag);
                            }
                        }
                    }
                    else
                    {
                        if (tags.Contains(timelessTag) && dice != null && dice is CompanionDice)
                        {
                            list.Remove(timelessTag);
                        }
                    }
                }
                else
                {
                    if (tags.Contains(timelessTag) && dice != null && dice is CompanionDice)
                    {
                        list.Remove(timelessTag);
                    }
                }
            }
            
            return list.ToArray();
        }

        #region SFX
        public void PlaySFX()
        {
            if (EnableSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(actionSFX);
            }
        }
        public void PlaySecondSFX()
        {
            if (EnableSecondSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(actionSecondSFX);
            }
        }
        /// <summary>
        /// Call before StopLoopableSFX; both use the same stored instance, so starting twice for
        /// one asset reuses that one field.
        /// </summary>
        public void PlayLoopableSFX()
        {
            if (EnableLoopableSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref loopableEventInstance, actionLoopableSFX);
            }
        }
        public void StopLoopableSFX()
        {
            if (EnableLoopableSFX)
            {
                ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref loopableEventInstance);
            }
        }
        /// <summary>
        /// Creates and starts a new instance, then sets the parameter; the field now refers to this
        /// latest instance, which is the one SetSFXWithParameter later changes.
        /// </summary>
        public void PlaySFXWithParameter(string parameter, int value)
        {
            if (EnableSFXWithParameter)
            {
                sfxWithParameterEventInstance = RuntimeManager.CreateInstance(SFXWithParameter);
                sfxWithParameterEventInstance.start();
                sfxWithParameterEventInstance.setParameterByName(parameter, value);
            }
        }
        /// <summary>
        /// When release is true the FMOD instance is released after the parameter update, so it
        /// should not be used again until PlaySFXWithParameter creates a new one.
        /// </summary>
        public void SetSFXWithParameter(string parameter, int value, bool release)
        {
            if (EnableSFXWithParameter)
            {
                sfxWithParameterEventInstance.setParameterByName(parameter, value);

                if (release)
                    sfxWithParameterEventInstance.release();
            }
        }
        #endregion

        private string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }

        /// <summary>
        /// Switches this asset into modded mode: GetActionName then returns the action's object
        /// name and descriptions use moddedDescription as their template. The given interaction is
        /// appended to the serialized list.
        /// </summary>
        public void SetupModdedBaseBattleActionData(string moddedDescription, BattleActionInteractionEnum battleActionInteractionEnum)
        {
            modded = true;
            this.moddedDescription = moddedDescription;
            battleActionInteractionEnums.Add(battleActionInteractionEnum);
        }
    }

    /// <summary>
    /// Pairs an action with an optional fixed value; ActionValue is only meaningful when
    /// EnableFixedActionValue is set.
    /// </summary>
    [System.Serializable]
    public class ActionFaceForDescription
    {
        public BattleActions.BattleAction BattleAction;
        public bool EnableFixedActionValue;
        [ShowIf(nameof(EnableFixedActionValue))]
        [AllowNesting]
        public int ActionValue;
    }
}
