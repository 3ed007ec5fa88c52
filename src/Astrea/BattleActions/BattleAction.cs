/*
 * Defines the base asset for a battle action: inspector-set data (sprite, name, description, sound
 * and VFX data, targeting, dice logic, dispose, once-per-battle, enemy, forge and mod-list flags)
 * exposed through read-only properties, plus virtual cast entry points for subclasses. Text, sound
 * and VFX requests are forwarded to the BaseBattleActionData field. Most forwarders do nothing, or
 * return an empty string or Vector3.zero, when that field is null. The six base cast methods only
 * log an error naming the asset, so each subclass overrides the variant its targeting uses. Modded
 * actions are built at runtime through the protected SetupModdedBattleAction overloads, which
 * overwrite the asset name, dice logic, data and sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using Astrea.GameElements;

namespace Astrea.BattleActions
{
    /// <summary>
    /// Serializable ScriptableObject base class; game systems read the serialized fields below
    /// through the matching read-only properties and call the virtual Cast variants.
    /// </summary>
    [System.Serializable]
    public class BattleAction : ScriptableObject
    {
        [Header("Sprite")]
        [ShowAssetPreview(64, 64)]
        public Sprite BattleActionSprite;

        [Header("Battle Action Data")]
        [SerializeField]
        [DisplayInspector.DisplayInspector(true)]
        BaseBattleActionData baseBattleActionData;

        [Header("Target")]
        [SerializeField, DisplayInspector.DisplayInspector(true), HorizontalLine(2f, EColor.Black)]
        TargetData targetData;

        [Header("Dice Action Logic")]
        [SerializeField, HorizontalLine(2f, EColor.Black)]
        bool enableDiceLogic;
        [SerializeField, ShowIf("enableDiceLogic")]
        protected DiceActionLogic diceActionLogic;

        [Header("Dice Second Action Logic")]
        [SerializeField]
        bool enableDiceSecondActionLogic;
        [SerializeField, ShowIf("enableDiceSecondActionLogic")]
        DiceSecondActionLogic diceSecondActionLogic;

        [Header("Dispose")]
        [SerializeField, HorizontalLine(2f, EColor.Black)]
        bool disableAutoDispose;
        [SerializeField]
        bool toDrawPoolOnDisposeAction;

        [Header("Once Per Battle")]
        [SerializeField]
        bool oncePerBattle;
        /// <summary>
        /// Shown in the inspector only when oncePerBattle is set.
        /// </summary>
        [SerializeField, ShowIf("oncePerBattle")]
        PlayerDiceInventoryData oncePerBattleDice;

        [Header("Enemy Battle Action Logic")]
        [SerializeField, HorizontalLine(2f, EColor.Black)]
        bool enableEnemyLogics;

        [ShowIf("enableEnemyLogics")]
        public EnemyActionLogic enemyActionLogic;

        [Header("Action Casting")]
        [SerializeField, HorizontalLine(2f, EColor.Black)]
        protected bool cancelAutoOnDiceCastedOnRuneCasted;

        [Header("Forge")]
        [SerializeField]
        bool nonForgeable;
        [SerializeField]
        bool dontAddUnforgeableToName = false;

        [Header("Timeless")]
        [SerializeField]
        bool timeless = false;

        [Header("Debug")]
        [SerializeField]
        bool dontShowOnDebugList = false;

        [Header("Mods")]
        [SerializeField]
        bool dontShowOnModCharacterCompanionActionsList = false;
        [SerializeField]
        bool dontShowOnModVirtuesActionsList = false;
        [SerializeField]
        bool showOnModEnemiesActionsList = false;

        public BaseBattleActionData BaseBattleActionData => baseBattleActionData;
        public TargetData TargetData => targetData;

        public bool EnableDiceLogic => enableDiceLogic;
        /// <summary>
        /// Goes through the virtual GetDiceActionLogic, so an override can pick a logic per call
        /// instead of returning the serialized field.
        /// </summary>
        public DiceActionLogic DiceActionLogic => GetDiceActionLogic();
        public bool EnableDiceSecondActionLogic => enableDiceSecondActionLogic;
        public DiceSecondActionLogic DiceSecondActionLogic => diceSecondActionLogic;

        // DISPOSE
        public bool DisableAutoDispose => disableAutoDispose;
        public bool ToDrawPoolOnDisposeAction => toDrawPoolOnDisposeAction;

        // ONCE PER BATTLE
        public bool OncePerBattle => oncePerBattle;
        public PlayerDiceInventoryData OncePerBattleDice => oncePerBattleDice;

        // ENEMY LOGIC
        public bool EnableEnemyLogics => enableEnemyLogics;

        // ACTION CASTING
        public bool CancelAutoOnDiceCastedOnRuneCasted => cancelAutoOnDiceCastedOnRuneCasted;
        /// <summary>
        /// Notifies BattleHandler of a dice or rune cast only when all four conditions hold: it is
        /// the player's turn, BattleHandler does not count the source as an enemy, the source is
        /// not null, and cancelAutoOnDiceCastedOnRuneCasted is set. It is protected, so it is
        /// reached from subclass code.
        /// </summary>
        protected void CheckCancelAutoOnDiceCastedOnRuneCasted(GameObject source) {
            TurnManager turnManager = ReferenceSingleton<TurnManager>.Instance;
            if(turnManager.CurrentTurn == turnManager.PlayerTurn && !ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source) && source != null && cancelAutoOnDiceCastedOnRuneCasted) {
                ReferenceSingleton<BattleHandler>.Instance.OnDiceCastedOrOnRuneCasted();
            }
        }

        // FORGE
        public bool NonForgeable => nonForgeable;
        public bool DontAddUnforgeableToName => dontAddUnforgeableToName;

        public bool Timeless => timeless;

        // DEBUG
        public bool DontShowOnDebugList => dontShowOnDebugList;

        /// <summary>
        /// Passes this asset so the data can build the name from it; with no data assigned the name
        /// is an empty string.
        /// </summary>
        public string GetActionName() {
            if (baseBattleActionData != null) {
                return baseBattleActionData.GetActionName(this);
            }
            return "";
        }
        /// <summary>
        /// Unlike GetActionName, this call does not pass the asset to the data.
        /// </summary>
        public string GetActionNameForDescription() {
            if (baseBattleActionData != null) {
                return baseBattleActionData.GetActionNameForDescription();
            }
            return "";
        }
        /// <summary>
        /// Forwards with false as the final argument; returns an empty string when no data is
        /// assigned.
        /// </summary>
        public string GetActionDescription(int amount, int bonusAmount) {
            if (baseBattleActionData != null) {
                return baseBattleActionData.GetActionDescription(amount, bonusAmount, this, false);
            }

            return "";
        }
        /// <summary>
        /// The single-amount overload uses the data's two-argument form instead of supplying a
        /// bonus amount.
        /// </summary>
        public string GetActionDescription(int amount) {
            if (baseBattleActionData != null) {
                return baseBattleActionData.GetActionDescription(amount, this);
            }

            return "";
        }
        /// <summary>
        /// Does nothing here; subclasses can override it.
        /// </summary>
        public virtual void BeforeActionCasted() {

        }
        /// <summary>
        /// Each base cast variant only logs an error with the asset name. Casting through a variant
        /// that a subclass has not overridden gives that error and no effect.
        /// </summary>
        public virtual void AreaCastTarget(List<GameObject> targets, GameObject source) {
            Debug.LogError("NO ACTION AreaCastTarget SETTED: " + name);
        }
        public virtual void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source) {
            Debug.LogError("NO ACTION AreaCastTargetAmount SETTED: " + name);
        }
        public virtual void CastTarget(GameObject target, GameObject source) {
            Debug.LogError("NO ACTION CastTarget SETTED: " + name);
        }
        public virtual void CastTargetAmount(GameObject target, int amount, GameObject source) {
            Debug.LogError("NO ACTION CastTargetAmount SETTED: " + name);
        }
        public virtual void CastAmount(int amount, GameObject source) {
            Debug.LogError("NO ACTION CastAmount SETTED: " + name);
        }
        public virtual void Cast(GameObject source) {
            Debug.LogError("NO ACTION Cast SETTED: " + name);
        }
        /// <summary>
        /// Check if the amount received from icon is enought to did the Action
        /// </summary>
        /// <param name="target">should be an object containing EffectsControl and should not be null</param>
        /// <param name="actionValue">Should be setted if 0 it must not be used INT.MaxValue </param>
        /// <returns></returns>
        public virtual bool CheckCondition(GameObject target, int actionValue) {
            // The base returns true, so without an override every target and value passes.
            return true;
        }
        /// <summary>
        /// Check if the action should be casted if the condition is not met the action will not happen
        /// </summary>
        /// <param name="playerHand"></param>
        /// <param name="diceOwnerEnum"></param>
        /// <returns></returns>
        public virtual bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            // By default the action can be cast from any hand and for any owner.
            return true;
        }
        public virtual bool CheckConditionToBeCasted(int actionValue) {
            // The value-based check has the same default and always passes.
            return true;
        }
        /// <summary>
        /// Meant to be overriden so that the logic of the dice can be changed in respect to a player, targets, amount, etc...
        /// </summary>
        /// <returns></returns>
        protected virtual DiceActionLogic GetDiceActionLogic() {
            // Returns the serialized field regardless of enableDiceLogic.
            return diceActionLogic;
        }

        /// <summary>
        /// Re-evaluated on every read, because it is an expression-bodied property.
        /// </summary>
        protected bool isOnBattleScene => GameScenesUtils.IsBattleScene();

        #region PARAMS
        // SOUND
        public void PlaySFX() {
            // Each sound method does nothing when no data is assigned.
            if (baseBattleActionData != null) {
                baseBattleActionData.PlaySFX();
            }
        }
        public void PlaySecondSFX() {
            if (baseBattleActionData != null) {
                baseBattleActionData.PlaySecondSFX();
            }
        }
        public void PlayLoopableSFX() {
            if (baseBattleActionData != null) {
                baseBattleActionData.PlayLoopableSFX();
            }
        }
        public void StopLoopableSFX() {
            if (baseBattleActionData != null) {
                baseBattleActionData.StopLoopableSFX();
            }
        }

        /// <summary>
        /// The parameter name and value are passed straight through; SetSFXWithParameter also
        /// forwards the release flag.
        /// </summary>
        public void PlaySFXWithParameter(string parameter, int value) {
            if (baseBattleActionData != null) {
                baseBattleActionData.PlaySFXWithParameter(parameter, value);
            }
        }
        public void SetSFXWithParameter(string parameter, int value, bool release) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SetSFXWithParameter(parameter, value, release);
            }
        }

        // VFX
        protected GameObject GetVFX(float storeDelay = 0) {
            // Unlike the spawn methods, the Get*VFX methods dereference baseBattleActionData
            // without a check, so it must be assigned before they are called.
            return baseBattleActionData.GetVFX(storeDelay);
        }

        protected GameObject GetVFX(Vector3 position, float storeDelay = 0) {
            return baseBattleActionData.GetVFX(position, storeDelay);
        }

        /// <summary>
        /// storeDelay is passed through unchanged and defaults to 0.
        /// </summary>
        protected void SpawnVFX(Vector3 position, float storeDelay = 0) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SpawnVFX(position, storeDelay);
            }
        }

        protected void SpawnVFX(float storeDelay = 0) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SpawnVFX(storeDelay);
            }
        }

        protected void SpawnVFXOnPlayerPosition(float storeDelay = 0) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SpawnVFXOnPlayerPosition(storeDelay);
            }
        }

        /// <summary>
        /// False when no data is assigned, so it can guard the Get*VFX calls.
        /// </summary>
        protected bool IsVFXEnabled() {
            return baseBattleActionData != null && baseBattleActionData.IsVFXEnabled();
        }

        protected GameObject GetSecondVFX(float storeDelay = 0) {
            return baseBattleActionData.GetSecondVFX(storeDelay);
        }

        protected GameObject GetSecondVFX(Vector3 position, float storeDelay = 0) {
            return baseBattleActionData.GetSecondVFX(position, storeDelay);
        }

        protected void SpawnSecondVFX(float storeDelay = 0) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SpawnSecondVFX(storeDelay);
            }
        }
        protected void SpawnSecondVFX(Vector3 position, float storeDelay = 0) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SpawnSecondVFX(position, storeDelay);
            }
        }

        protected void SpawnSecondVFXOnPlayerPosition(float storeDelay = 0) {
            if (baseBattleActionData != null) {
                baseBattleActionData.SpawnSecondVFXOnPlayerPosition(storeDelay);
            }
        }

        protected bool IsSecondVFXEnabled() {
            return baseBattleActionData != null && baseBattleActionData.IsSecondVFXEnabled();
        }

        protected GameObject GetThirdVFX(float storeDelay = 0) {
            return baseBattleActionData.GetThirdVFX(storeDelay);
        }

        protected GameObject GetThirdVFX(Vector3 position, float storeDelay = 0) {
            return baseBattleActionData.GetThirdVFX(position, storeDelay);
        }

        protected bool IsThirdVFXEnabled() {
            return baseBattleActionData != null && baseBattleActionData.IsThirdVFXEnabled();
        }
        /// <summary>
        /// Falls back to Vector3.zero when no data is assigned, so spawning at the result would
        /// place the VFX at the world origin.
        /// </summary>
        protected Vector3 GetVFXOwnerPosition(GameObject VFXOwner) {
            if (baseBattleActionData != null) {
                return baseBattleActionData.GetVFXOwnerPosition(VFXOwner);
            }
            return Vector3.zero;
        }
        #endregion

        #region MODS
        public bool DontShowOnModCharacterCompanionActionsList => dontShowOnModCharacterCompanionActionsList;
        public bool DontShowOnModVirtuesActionsList => dontShowOnModVirtuesActionsList;
        public bool ShowOnModEnemiesActionsList => showOnModEnemiesActionsList;
        /// <summary>
        /// Empty in the base class; overrides call one of the protected overloads below.
        /// </summary>
        public virtual void SetupModdedBattleAction() {}
        /// <summary>
        /// Renames the asset, fetches the dice logic for diceActionLogicEnum from ModHelper's list,
        /// and builds new BaseBattleActionData from the description and interaction type. The local
        /// variable shadows the field, so the assignment goes through SetBaseBattleActionData.
        /// </summary>
        protected void SetupModdedBattleAction(string battleActionName, string moddedDescription, BattleActionInteractionEnum battleActionInteractionEnum, DiceActionLogicsList.DiceActionLogicEnum diceActionLogicEnum, Sprite battleActionSprite) {
            name = battleActionName;
            diceActionLogic = ReferenceSingleton<ModHelper>.Instance.DiceActionLogicsList.GetDiceActionLogic(diceActionLogicEnum);
            BaseBattleActionData baseBattleActionData = new BaseBattleActionData();
            baseBattleActionData.SetupModdedBaseBattleActionData(moddedDescription, battleActionInteractionEnum);
            SetBaseBattleActionData(baseBattleActionData);
            BattleActionSprite = battleActionSprite;
        }
        /// <summary>
        /// Works like the other overload but takes ready-made data; the parameter shadows the
        /// field, so it also goes through SetBaseBattleActionData.
        /// </summary>
        protected void SetupModdedBattleAction(string battleActionName, BaseBattleActionData baseBattleActionData, DiceActionLogicsList.DiceActionLogicEnum diceActionLogicEnum, Sprite battleActionSprite) {
            name = battleActionName;
            diceActionLogic = ReferenceSingleton<ModHelper>.Instance.DiceActionLogicsList.GetDiceActionLogic(diceActionLogicEnum);
            SetBaseBattleActionData(baseBattleActionData);
            BattleActionSprite = battleActionSprite;
        }
        private void SetBaseBattleActionData(BaseBattleActionData baseBattleActionData) {
            // Uses this. because the parameter has the same name as the field.
            this.baseBattleActionData = baseBattleActionData;
        }
        #endregion
    }
}
