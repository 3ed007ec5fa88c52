/*
 * Base ScriptableObject for omen assets. It holds inspector-configured display data such as the
 * sprite, localization IDs, tags and effects, an optional trigger counter, and an optional
 * OmenLogic plus BattleAction to run. Subclasses hook into battle handlers in Initialize, unhook
 * in OmenRemoved, and override OmenConvertedDescription to build their text. ActivateOmen advances
 * the counter and fires OmenLogic once every TriggerAmount calls, or on every call when the
 * counter is off, and AlreadyUsed blocks it. The counter is not serialized; SetCounter and
 * RestartCounter set it.
 */
using UnityEngine;
using NaughtyAttributes;
using DisplayInspector;
using System;
using Astrea.BattleActions;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using Random = UnityEngine.Random;
using System.Collections.Generic;

namespace Astrea
{
    [CreateAssetMenu( fileName = "OmenData", menuName = "Data/Battle/Omens System/Omen Data/Omen Data" )]
    public class OmenData : ScriptableObject
    {
        /// <summary>
        /// This is the localization key of the line appended to any description whose counter
        /// persists across battles.
        /// </summary>
        const string counterKeptBetweenBattlesID = "CounterKeptBetweenBattles";

        [Header( "Character" )]
        [SerializeField] bool isStarter;
        public bool IsStarter => isStarter;
        public Character Character;
        [SerializeField] OmenTier omenTier;
        public OmenTier OmenTier => omenTier;
        /// <summary>
        /// Drives the inspector ShowIf for drawAdditionalDieOmen.
        /// </summary>
        bool isBossOmenData => omenTier.Boss;
        [SerializeField, ShowIf( nameof( isBossOmenData ) )] bool drawAdditionalDieOmen;
        public bool DrawAdditionalDieOmen => drawAdditionalDieOmen;

        [Header( "Omen Sprite" )]
        [HorizontalLine( 2f, EColor.Black ), ShowAssetPreview( 64, 64 )] public Sprite OmenSprite;
        [SerializeField] bool enableColorMask = true;
        [ShowIf( nameof( enableColorMask ) )] public Material omenSpriteColorMask;
        public bool EnableColorMask => enableColorMask;

        [Header( "Description" )]
        [SerializeField] string omenID;
        public string OmenID => omenID;
        /// <summary>
        /// Localization keys are derived from omenID by suffix. An ID of X gives the name key X_N
        /// and the description key X_D.
        /// </summary>
        protected string omenIDName => omenID + "_N";
        protected string omenIDDescription => omenID + "_D";
        /// <summary>
        /// When set, GetOmenName looks up omenID itself instead of the _N key.
        /// </summary>
        [SerializeField] bool getDirectOmenIDOnName;
        [SerializeField] OmenDescriptionType omenDescriptionType;
        /// <summary>
        /// When set, battle action text keeps the case of its first letter instead of being
        /// lowercased where it is joined to other text.
        /// </summary>
        [SerializeField] bool ignoreLowerCaseFirstLetterBattleAction;

        /// <summary>
        /// OmenLogic runs only when this is set; otherwise ActivateOmen just logs the asset name.
        /// </summary>
        public bool EnableOmenLogic;
        [ShowIf( nameof( EnableOmenLogic ) ), DisplayInspector( true )] public OmenLogic OmenLogic;

        public bool EnableOmenCounter;
        [ShowIf( nameof( EnableOmenCounter ) )] public int TriggerAmount;
        [ShowIf( nameof( EnableOmenCounter ) )] public bool DisableOmenCounterText;
        /// <summary>
        /// When set, CheckAppendCounterKeptBetweenBattlesDescription adds the kept-between-battles
        /// line to the description.
        /// </summary>
        [ShowIf( nameof( EnableOmenCounter ) )] public bool KeepOmenCounterBetweenBattles;

        [Header( "Battle Action" )]
        [HorizontalLine( 2f, EColor.Black )]
        public bool EnableBattleAction;
        [ShowIf( nameof( EnableBattleAction ) )] public BattleAction BattleAction;
        /// <summary>
        /// In the Direct description type, ActionValue is the format argument only when this is on;
        /// otherwise TriggerAmount is used if the counter is enabled.
        /// </summary>
        [SerializeField] bool EnableActionValue;
        [ShowIf( nameof( EnableActionValue ) )] public int ActionValue;
        [SerializeField, ShowIf( nameof( EnableBattleAction ) )] bool enableBattleActionAsTag;
        public bool EnableBattleActionAsTag => enableBattleActionAsTag;

        [Header( "Tags" )]
        [SerializeField] Effect[] effects;
        public Effect[] Effects => effects;
        [SerializeField] Tag[] tags;
        public Tag[] Tags => tags;
        [SerializeField] bool tintBattleActionBeforeEffectsAndTags;
        public bool TintBattleActionBeforeEffectsAndTags => tintBattleActionBeforeEffectsAndTags;
        [SerializeField] ActionFaceForDescription[] actionFaceForDescriptions;
        public ActionFaceForDescription[] ActionFaceForDescriptions => actionFaceForDescriptions;
        [SerializeField] bool showTagsBeforeEffectsForDescriptions;
        public bool ShowTagsBeforeEffectsForDescriptions => showTagsBeforeEffectsForDescriptions;
        [SerializeField] bool tintWholeWordOnlyGerman;
        public bool TintWholeWordOnlyGerman => tintWholeWordOnlyGerman;

        [Header( "Compendium Item State" )]
        [SerializeField] CompendiumItemState compendiumItemState;
        public CompendiumItemState CompendiumItemState => compendiumItemState;

        [Header( "Difficulty Level Omen Data" )]
        [SerializeField] bool difficultyLevelOmenData;
        public bool DifficultyLevelOmenData => difficultyLevelOmenData;

        [Header( "Editor" )]
        [SerializeField] public bool Mute;
        [SerializeField] public bool MuteForDemo = false;
        [NonSerialized, ShowNonSerializedField] public bool MuteForMod = false;

        public List<int> ChapterMute = new();

        [HideInInspector] public bool MissingSomething;

        /// <summary>
        /// While true, the counting ActivateOmen overload returns at once and leaves the counter
        /// untouched.
        /// </summary>
        public bool AlreadyUsed;

        /// <summary>
        /// Subclasses read this to detect trigger states, and some overwrite it to show their own
        /// values in the counter display.
        /// </summary>
        [NonSerialized] protected int counter;
        public int Counter => counter;

        protected LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

        public string GetChapterAppearanceText()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetChapterAppearanceText( ChapterMute );
        }

        // Method to allow OmenData children to initialize themselves
        public virtual void Initialize( OmenInstance omenInstance )
        {
        }

        public virtual void OmenRemoved()
        {
        }

        /// <summary>
        /// Builds the display text according to omenDescriptionType. Every matched branch ends by
        /// appending the kept-between-battles line when that applies, and an unmatched type returns
        /// an empty string.
        /// </summary>
        public virtual string OmenConvertedDescription()
        {
            switch( omenDescriptionType ) {
                case OmenDescriptionType.Direct: {
                        // e.g. Moonie's teal ring: add description of direct battle action with value (e.g. draw 1 die)

                        string result = GetOmenRawLocalizedDescription();
                        // ActionValue takes precedence: when both flags are on, only ActionValue
                        // is given to the format string.
                        if( EnableActionValue ) {
                            result = Smart.Format( result, ActionValue ); // Action Value to get Action Description
                        }
                        else if( EnableOmenCounter ) {
                            result = Smart.Format( result, TriggerAmount ); // trigger amount
                        }

                        return CheckAppendCounterKeptBetweenBattlesDescription( result );
                    }
                case OmenDescriptionType.DirectBattleAction: {
                        // e.g. Moonie's blue ring: add description of extra battle action that'll also happen when the blue ring triggers: write 'odd dice values become 2 instead'

                        string result = GetOmenRawLocalizedDescription();
                        if( EnableOmenCounter ) {
                            result = Smart.Format( result, TriggerAmount ); // trigger amount
                        }

                        BattleAction.GetActionDescription( ActionValue );
                        string battleActionResult = BattleAction.GetActionDescription( ActionValue );

                        if( !ignoreLowerCaseFirstLetterBattleAction ) {
                            battleActionResult = battleActionResult.LowercaseFirst();
                        }

                        // The battle action text is joined to the omen text with the localized
                        // space.
                        result = result + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + battleActionResult; // Battle Action Trigger Description

                        return CheckAppendCounterKeptBetweenBattlesDescription( result );
                    }
                case OmenDescriptionType.DirectLogic: {
                        // The omen logic description becomes the single Smart format argument of
                        // the raw description.
                        string result = Smart.Format( GetOmenRawLocalizedDescription(), GetLocalizedOmenLogicDescription() );
                        return CheckAppendCounterKeptBetweenBattlesDescription( result );
                    }
                case OmenDescriptionType.LogicBattleAction: {
                        // e.g. Moonie's yellow ring: add description of extra battle action + logic: At the start of player turn, your dice will refine 1 and add 2 to one unlocked dice

                        string result = GetLocalizedOmenLogicDescription();
                        return CheckAppendCounterKeptBetweenBattlesDescription( result );
                    }

                case OmenDescriptionType.BattleAction: {
                        // e.g. Moonie's yellow ring: add description of extra battle action: add 2 to one unlocked dice

                        string result = GetOmenConvertedDescriptionBattleAction();
                        // The description must be at least three characters long, or Substring
                        // throws. Text starting with ALL keeps its capital.
                        string targetDescription = result.Substring( 0, 3 );
                        if( targetDescription != "ALL" && !ignoreLowerCaseFirstLetterBattleAction ) {
                            result = result.LowercaseFirst();
                        }

                        return CheckAppendCounterKeptBetweenBattlesDescription( result );
                    }
            }
            return "";
        }

        protected string GetOmenRawLocalizedDescription()
        {
            // Resolves the _D key derived from omenID.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( omenIDDescription );
        }

        protected string GetOmenConvertedDescriptionBattleAction()
        {
            return BattleAction.GetActionDescription( ActionValue );
        }

        protected string GetLocalizedOmenLogicDescription()
        {
            return OmenLogic.GetLocalizedOmenLogicDescription( BattleAction, ActionValue );
        }

        protected string CheckAppendCounterKeptBetweenBattlesDescription( string description )
        {
            if( KeepOmenCounterBetweenBattles ) {
                return description + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( counterKeptBetweenBattlesID );
            }

            return description;
        }

        public string GetOmenName()
        {
            if( getDirectOmenIDOnName ) {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( omenID );
            }

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString( omenIDName );
        }

        public virtual void ActivateOmen( GameObject target = null )
        {
            // Uses ActionValue as the amount.
            ActivateOmen( ActionValue, target );
        }

        /// <summary>
        /// With the counter on and TriggerAmount 3, the first and second calls only raise the
        /// counter, and the third resets it to 0 and runs OmenLogic. A TriggerAmount of 0 or 1
        /// fires on every call. With the counter off, every call fires.
        /// </summary>
        public virtual void ActivateOmen( int actionAmount, GameObject target = null )
        {
            if( AlreadyUsed ) {
                return;
            }

            if( EnableOmenCounter ) {
                counter += 1;
                if( counter >= TriggerAmount ) {
                    counter = 0;
                    if( EnableOmenLogic ) {
                        OmenLogic.ActivateOmen( BattleAction, actionAmount, target, null, CorruptionPurifyModifierEnum.NONE, false );
                    }
                    else {
                        Debug.LogFormat( "No Omen Logic: {0}", name );
                    }
                }
            }
            else {
                if( EnableOmenLogic ) {
                    OmenLogic.ActivateOmen( BattleAction, actionAmount, target, null, CorruptionPurifyModifierEnum.NONE, false );
                }
                else {
                    Debug.LogFormat( "No Omen Logic: {0}", name );
                }
            }
        }

        /// <summary>
        /// This skips both AlreadyUsed and the counter, and runs OmenLogic with its default extra
        /// arguments.
        /// </summary>
        protected void ActivateOmenWithoutCounter( GameObject target = null )
        {
            ActivateOmenWithoutCounter( ActionValue, target );
        }

        protected void ActivateOmenWithoutCounter( int actionAmount, GameObject target = null )
        {
            if( EnableOmenLogic ) {
                OmenLogic.ActivateOmen( BattleAction, actionAmount, target );
            }
            else {
                Debug.LogFormat( "No Omen Logic: {0}", name );
            }
        }

        /// <summary>
        /// There is no range check. A value at or above TriggerAmount fires and wraps to 0 on the
        /// next counted ActivateOmen, because the incremented value is compared with &gt;=.
        /// </summary>
        public void SetCounter( int counter )
        {
            this.counter = counter;
        }

        public void RestartCounter()
        {
            counter = 0;
        }

        public void ToggleAlreadyUsed( bool toggle )
        {
            AlreadyUsed = toggle;
        }

        public void SetCompendiumItemState( CompendiumItemState compendiumItemState )
        {
            this.compendiumItemState = compendiumItemState;
        }

        /// <summary>
        /// Subclasses override this to refresh cached values; the base does nothing.
        /// </summary>
        public virtual void InitializeActionDescriptionPanel()
        {
        }
    }
}
