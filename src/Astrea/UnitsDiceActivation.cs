/*
 * Manages one unit's dice for a battle turn. It keeps separate copies of a template die (default,
 * basic and boost), places pooled 3D dice instances at fixed screen spots, and reuses those
 * instances on later rolls. It also moves the unit's skeleton forward in a short attack animation.
 * Spawn3DDice rolls with the copies that the initializer methods make. The boosted flag decides
 * whether the second die is spawned, rolled, modified and stored. Action value modifiers are kept
 * in a list and applied again to the dice data and to spawned faces whenever the dice are reset or
 * changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using Febucci.UI;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using SceneManagement = UnityEngine.SceneManagement;

namespace Astrea
{
    public class UnitsDiceActivation : MonoBehaviour
    {
        [Header("Attack animation")]
        [SerializeField]
        protected float attackAnimationDuration;
        [SerializeField]
        private AnimationCurve attackAnimationCurve;
        [SerializeField]
        private float attackingAnimationMovementAmount;
        
        [Header("Data")]
        [SerializeField]
        private ActionInstanceData actionInstanceData;

        [Header("Components")]
        [SerializeField]
        private GameObject diceInstance3DPrefab;
        [SerializeField]
        private DiceOwnerEnum diceOwnerEnum;
        [SerializeField]
        private UnitEffects unitEffects;
        [SerializeField]
        private FloatReference diceRollingZPosition;
        [SerializeField]
        private SpriteControl spriteControl;

        [Header("Positions")]
        [SerializeField]
        private Transform oneDiceSpawnTransform;
        [SerializeField]
        private Transform basicDiceSpawnTransform;
        [SerializeField]
        private Transform boostDiceSpawnTransform;
        
        [Header("Runtime")]
        [SerializeField]
        protected Dice defaultDice;
        [SerializeField]
        protected Dice basicDice;
        [SerializeField]
        protected Dice boostDice;
        [SerializeField]
        protected DiceInstance basicDiceInstance;
        [SerializeField]
        protected DiceInstance boostDiceInstance;
        /// <summary>
        /// When true, a second (boost) die is created, rolled and modified alongside the basic one.
        /// </summary>
        [ShowNonSerializedField]
        protected bool boosted;
        protected bool hideDiceFace;
        
        /// <summary>
        /// Set through SpawnDice's out parameter and cleared when the instance goes back to the
        /// pool; each flag tells whether its instance field holds a live pooled object.
        /// </summary>
        public bool BasicDiceSpawned;
        public bool BoostDiceSpawned;
        private Vector3 idlePosition;
        /// <summary>
        /// Spawn positions are divided by this; e.g. a transform at x = 5.17 becomes x = 5.17 /
        /// 1.034 = 5.0.
        /// </summary>
        private float perspectiveToOrthographicCameraAmount = 1.034f;

        /// <summary>
        /// Drops z to 0, scales by the camera factor, then adds the height hook; SpawnDice adds the
        /// rolling depth on z afterwards.
        /// </summary>
        private Vector3 oneDiceSpawnPosition
        {
            get { return oneDiceSpawnTransform.position.ZeroZ() / perspectiveToOrthographicCameraAmount + GetDiceHeightAdjustment(); }
        }

        private Vector3 basicDiceSpawnPosition
        {
            get { return basicDiceSpawnTransform.position.ZeroZ() / perspectiveToOrthographicCameraAmount + GetDiceHeightAdjustment(); }
        }

        private Vector3 boostDiceSpawnPosition
        {
            get { return boostDiceSpawnTransform.position.ZeroZ() / perspectiveToOrthographicCameraAmount + GetDiceHeightAdjustment(); }
        }

        /// <summary>
        /// Returns zero here; an override shifts all three spawn positions at once.
        /// </summary>
        protected virtual Vector3 GetDiceHeightAdjustment()
        {
            return Vector3.zero;
        }

        public DiceInstance BasicDiceInstance
        {
            get => basicDiceInstance;
        }

        public DiceInstance BoostDiceInstance
        {
            get => boostDiceInstance;
        }

        public bool IsBoosted
        {
            get => boosted;
        }

        public void TurnOnBoosted()
        {
            boosted = true;
        }

        /// <summary>
        /// The property returns this same list, not a copy, so callers share its contents with the
        /// dice updates below.
        /// </summary>
        private List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();

        public List<ActionValueModifier> ActionValueModifiers
        {
            get { return actionValueModifiers; }
        }

        private Transform skeletonTransform
        {
            get { return spriteControl.SkeletonTransform; }
        }

        /// <summary>
        /// StoreDice runs before the reset because StoreBoostDice checks boosted, which
        /// InitializeWithoutStoreDice then sets to false.
        /// </summary>
        public virtual void Initialize(Dice defaultDice)
        {
            StoreDice();
            
            InitializeWithoutStoreDice(defaultDice);
        }

        /// <summary>
        /// The 100000 vector is a marker that makes ActivationAnimation capture the skeleton's rest
        /// position again. With tryStoreBoostedDice, only the boost die goes back to the pool, and
        /// the kept basic die's original position moves to the single-die spot plus 0.2 to the
        /// right.
        /// </summary>
        public void InitializeWithoutStoreDice(Dice defaultDice, bool tryStoreBoostedDice = false)
        {
            idlePosition = Vector3.one * 100000;
            
            actionValueModifiers.Clear();

            hideDiceFace = false;
            
            if (tryStoreBoostedDice)
            {
                // This must come before boosted is cleared, since StoreBoostDice does nothing when
                // boosted is false.
                StoreBoostDice();
                if (BasicDiceSpawned)
                {
                    basicDiceInstance.SetOriginalPosition(oneDiceSpawnPosition + Vector3.right * 0.2f);
                }
            }

            boosted = false;
            
            // All three are separate copies of the parameter, so changes to basic or boost leave
            // defaultDice untouched; later resets rebuild from this.defaultDice.
            this.defaultDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            
            basicDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            boostDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
        }

        /// <summary>
        /// Makes the same three copies but leaves boosted, hideDiceFace, the modifiers, the idle
        /// position and any spawned instances as they are.
        /// </summary>
        public void InitializeWithoutStoreDiceWithoutResettingEmpowerAndHideDiceface(Dice defaultDice)
        {
            this.defaultDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            
            basicDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            boostDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
        }

        /// <summary>
        /// Needs a spawned basic instance; the boost instance is touched only while boosted.
        /// </summary>
        public void UpdateDiceInstances()
        {
            basicDiceInstance.UpdateDice(basicDice);
            basicDiceInstance.UpdateDiceFace(false);
            if (boosted)
            {
                boostDiceInstance.UpdateDice(boostDice);
                boostDiceInstance.UpdateDiceFace(false);
            }
        }

        /// <summary>
        /// 2 when boosted, otherwise 1.
        /// </summary>
        public virtual int GetDiceAmount()
        {
            return boosted ? 2 : 1;
        }

        /// <summary>
        /// Basic comes first, then boost. When ignoreDisabledActions is true, instances whose
        /// action is disabled are left out, so the list can be empty.
        /// </summary>
        public virtual List<DiceInstance> GetDiceInstancesToRoll(bool ignoreDisabledActions = false)
        {
            List<DiceInstance> diceInstancesToRoll = new List<DiceInstance>();

            if (ignoreDisabledActions)
            {
                if (basicDiceInstance.ActionEnabled)
                    diceInstancesToRoll.Add(basicDiceInstance);
            }
            else
                diceInstancesToRoll.Add(basicDiceInstance);

            if (boosted)
            {
                if (ignoreDisabledActions)
                {
                    if(boostDiceInstance.ActionEnabled)
                        diceInstancesToRoll.Add(boostDiceInstance);
                }
                else
                    diceInstancesToRoll.Add(boostDiceInstance);
            }

            return diceInstancesToRoll;
        }

        /// <summary>
        /// Disorientation randomizes the dice data first, so new or reused instances receive the
        /// randomized values. One die sits at the single spot; a boosted pair uses the basic and
        /// boost spots.
        /// </summary>
        public virtual void Spawn3DDice(Action afterRolledAction)
        {
            CheckDisoriented();
            
            Vector3 finalBasicPosition;

            if (!BasicDiceSpawned)
            {
                finalBasicPosition = oneDiceSpawnPosition;
                
                if (boosted)
                {
                    finalBasicPosition = basicDiceSpawnPosition;
                    SpawnDice(out boostDiceInstance, out BoostDiceSpawned, boostDiceSpawnPosition);
                    InitializeDice(boostDiceInstance, boostDice, boostDiceSpawnPosition, afterRolledAction);
                }

                SpawnDice(out basicDiceInstance, out BasicDiceSpawned, finalBasicPosition);
                InitializeDice(basicDiceInstance, basicDice, finalBasicPosition, afterRolledAction);
            }
            else
            {
                // The basic die already exists. When boosted, a missing boost die is spawned and
                // the basic die moves to the paired spot. When not boosted, it stays where it is,
                // because Boosted(false) has already moved it back to the single spot.
                Vector3 id = oneDiceSpawnPosition;
                
                if (boosted)
                {
                    id = basicDiceSpawnPosition;
                    
                    if (!BoostDiceSpawned)
                    {
                        SpawnDice(out boostDiceInstance, out BoostDiceSpawned, boostDiceSpawnPosition);
                        InitializeDice(boostDiceInstance, boostDice, boostDiceSpawnPosition, afterRolledAction);
                    }
                    else
                    {
                        UpdateDiceAndSetupToRoll(afterRolledAction, boostDiceInstance, boostDice);
                    }
                    
                    basicDiceInstance.SetNewPosition(id);
                    
                    UpdateDiceAndSetupToRoll(afterRolledAction, basicDiceInstance, basicDice);
                }
                else
                {
                    UpdateDiceAndSetupToRoll(afterRolledAction, basicDiceInstance, basicDice);    
                }
            }
        }

        private void CheckDisoriented()
        {
            // Replaces basic, and boost only while boosted, with whatever RandomizeValue returns.
            if (unitEffects.IsDisoriented())
            {
                basicDice = unitEffects.RandomizeValue(basicDice);
                
                if (boosted)
                    boostDice = unitEffects.RandomizeValue(boostDice);
            }
        }

        /// <summary>
        /// The pool is looked up by the prefab's name, and the object is pushed along z to the
        /// shared rolling depth.
        /// </summary>
        private void SpawnDice(out DiceInstance diceInstance, out bool diceSpawned, Vector3 position)
        {
            GameObject diceInstance3D =
                ReferenceSingleton<PoolHandler>.Instance.GetObject(diceInstance3DPrefab.name,
                    position + Vector3.forward * diceRollingZPosition.Value);
            diceInstance = diceInstance3D.GetComponent<DiceInstance>();
            diceSpawned = true;
        }

        /// <summary>
        /// Order used: give the instance its data, record its original position, then set it up to
        /// roll with the callback.
        /// </summary>
        private void InitializeDice(DiceInstance diceInstance, Dice dice, Vector3 position, Action afterRolledAction)
        {
            diceInstance.Initialize(dice, actionInstanceData, gameObject, diceOwnerEnum, hideDiceFace);
            
            diceInstance.SetOriginalPosition(position);
            
            diceInstance.SetupDiceToRoll(afterRolledAction);
        }

        /// <summary>
        /// A reused instance is set up to roll, has its action turned back on, and then its data
        /// and face are refreshed.
        /// </summary>
        private void UpdateDiceAndSetupToRoll(Action afterRolledAction, DiceInstance diceInstance, Dice dice)
        {
            diceInstance.SetupDiceToRoll(afterRolledAction);
            diceInstance.ToggleActionEnabled(true);
            diceInstance.UpdateDice(dice);
            diceInstance.UpdateDiceFace(false);
        }

        /// <summary>
        /// Turning boost off returns a spawned boost die to the pool and moves the basic die back
        /// to the single spot. Turning it on makes a fresh boost copy from defaultDice, which
        /// discards earlier changes to boostDice; the instance appears on the next Spawn3DDice.
        /// </summary>
        public void Boosted(bool boost)
        {
            boosted = boost;
            
            if (!boost)
            {
                if (BoostDiceSpawned)
                {
                    BoostDiceSpawned = false;
                    boostDiceInstance.StoreDiceInstance();
                    boostDiceInstance = null;

                    basicDiceInstance.SetNewPosition(oneDiceSpawnPosition);
                }
            }
            else
            {
                boostDice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            }
        }

        /// <summary>
        /// Keeps at most one entry per interaction enum: a new enum stores the given object itself,
        /// while a known one only takes the new amount. For example, +2 then +3 for the same enum
        /// leaves one entry at 3. The whole list is then applied to default and basic, and to boost
        /// only while boosted.
        /// </summary>
        public void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            ActionValueModifier currentActionValueModifier =
                GetActionValueModifier(actionValueModifier.BattleActionInteractionEnum);

            if (currentActionValueModifier == null)
                actionValueModifiers.Add(actionValueModifier);
            else
                currentActionValueModifier.ActionValueModifierAmount = actionValueModifier.ActionValueModifierAmount;

            defaultDice.ToggleActionValueModifier(actionValueModifiers);
            basicDice.ToggleActionValueModifier(actionValueModifiers);

            if (BasicDiceSpawned)
            {
                basicDiceInstance.UpdateDiceFace(true);
            }

            if (boosted)
            {
                boostDice.ToggleActionValueModifier(actionValueModifiers);

                if (BoostDiceSpawned)
                {
                    boostDiceInstance.UpdateDiceFace(true);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first match, or null when none exists.
        /// </summary>
        private ActionValueModifier GetActionValueModifier(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                if (actionValueModifiers[i].BattleActionInteractionEnum == battleActionInteractionEnum)
                    return actionValueModifiers[i];
            }

            return null;
        }

        /// <summary>
        /// Converts both basic and boost whether or not boosted, then applies the modifiers again.
        /// </summary>
        public void TurnPurifiesIntoNewAction(OptimizeEffect optimizeEffect)
        {
            basicDice = optimizeEffect.TurnPurifiesIntoNewAction(basicDice);
            boostDice = optimizeEffect.TurnPurifiesIntoNewAction(boostDice);
            UpdateActionValueModifier();
        }

        /// <summary>
        /// Overwrites the action face of the spawned instances, setting both current and New
        /// values, and turns the second action off. KeepChangesForBattle marks the face so
        /// ResetDice carries it over. Returns the instances that changed.
        /// </summary>
        public List<DiceInstance> TransfigureDiceFace(BattleAction battleAction, int actionValue)
        {
            List<DiceInstance> diceInstances = new List<DiceInstance>();
            
            diceInstances.Add(basicDiceInstance);
            basicDiceInstance.ActionFace.BattleAction = battleAction;
            basicDiceInstance.ActionFace.NewBattleAction = battleAction;
            basicDiceInstance.ActionFace.ActionValue = actionValue;
            basicDiceInstance.ActionFace.NewActionValue = actionValue;
            basicDiceInstance.ActionFace.EnableSecondAction = false;
            basicDiceInstance.ActionFace.KeepChangesForBattle = true;

            basicDiceInstance.UpdateDiceFace(true);
            
            if (boosted)
            {
                diceInstances.Add(boostDiceInstance);
                boostDiceInstance.ActionFace.BattleAction = battleAction;
                boostDiceInstance.ActionFace.NewBattleAction = battleAction;
                boostDiceInstance.ActionFace.ActionValue = actionValue;
                boostDiceInstance.ActionFace.NewActionValue = actionValue;
                boostDiceInstance.ActionFace.EnableSecondAction = false;
                boostDiceInstance.ActionFace.KeepChangesForBattle = true;

                boostDiceInstance.UpdateDiceFace(true);
            }

            UpdateActionValueModifier();

            return diceInstances;
        }

        /// <summary>
        /// Rebuilds the die from defaultDice. Faces flagged KeepChangesForBattle keep their New
        /// values; e.g. face 2 flagged with NewActionValue 5 comes back with value 5 and the flag
        /// still set. When the default die's first face is a chaotic or recycle action, every face
        /// reverts.
        /// </summary>
        protected void ResetDice(ref Dice dice, DiceInstance diceInstance)
        {
            bool hasModifiedDiceFace = false;

            if (!(defaultDice.GetDiceFaces(false).First().BattleAction is ChaoticAction) &&
                !(defaultDice.GetDiceFaces(false).First().BattleAction is RecycleAction))
            {
                for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
                {
                    if (dice.GetDiceFaces(false)[i].KeepChangesForBattle)
                    {
                        hasModifiedDiceFace = true;
                    }
                }
            }

            if (hasModifiedDiceFace)
            {
                Dice scriptableObject = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

                for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
                {
                    DiceFace currentDiceFace = dice.GetDiceFaces(false)[i];

                    if (currentDiceFace.KeepChangesForBattle)
                    {
                        // The face is built from the New values, so its current and New values
                        // match in the rebuilt copy.
                        scriptableObject.GetDiceFaces(false)[i] = new DiceFace(currentDiceFace.FaceName, currentDiceFace.NewActionValue, currentDiceFace.NewBattleAction);
                        scriptableObject.GetDiceFaces(false)[i].NewActionValue = currentDiceFace.NewActionValue;
                        scriptableObject.GetDiceFaces(false)[i].NewBattleAction = currentDiceFace.NewBattleAction;
                        scriptableObject.GetDiceFaces(false)[i].KeepChangesForBattle = true;
                    }
                }

                dice = scriptableObject;
            }
            else
                dice = defaultDice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            // Modifiers are applied again to the dice fields before the instance gets the rebuilt
            // data.
            UpdateActionValueModifier();
            
            diceInstance.UpdateDice(dice);
            diceInstance.UpdateDiceFace(false);
        }

        /// <summary>
        /// Each stored modifier is passed back to ToggleActionValueModifier, so the whole list is
        /// applied once per entry. An empty list does nothing, and no face is refreshed.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            for (int i = 0; i < actionValueModifiers.Count; i++)
            {
                ToggleActionValueModifier(actionValueModifiers[i]);
            }
        }

        /// <summary>
        /// Does nothing unless the basic die is spawned; the boost die is stored only through this
        /// path while boosted.
        /// </summary>
        public void StoreDice()
        {
            if (BasicDiceSpawned)
            {
                basicDiceInstance.StoreDiceInstance();
                basicDiceInstance = null;
                BasicDiceSpawned = false;
                StoreBoostDice();
            }
        }
        
        private void StoreBoostDice()
        {
            if (boosted && BoostDiceSpawned)
            {
                boostDiceInstance.StoreDiceInstance();
                boostDiceInstance = null;
                BoostDiceSpawned = false;
            }
        }

        /// <summary>
        /// The rest position is captured the first time after initialization. If an earlier lunge
        /// left the skeleton moved, it snaps back before moving again. For example, with a rest x
        /// of 2 and a movement amount of 0.5, x goes from 2 toward 2.5 following the curve value.
        /// </summary>
        public IEnumerator ActivationAnimation(Action activateDiceAction = null)
        {
            if (idlePosition == Vector3.one * 100000)
            {
                idlePosition = skeletonTransform.position;
            }

            if (skeletonTransform.position != idlePosition)
            {
                skeletonTransform.position = idlePosition;
            }
            
            Vector3 startingPosition = skeletonTransform.position;
            Vector3 finalPosition = skeletonTransform.position + Vector3.right * attackingAnimationMovementAmount;
            
            // The skeleton is not moved back after the lunge; the next call resets it to the rest
            // position.
            yield return StartCoroutine(CoroutineUtility.CurveRoutine(attackAnimationDuration, attackAnimationCurve, (t, v) => skeletonTransform.position = Vector3.Lerp(startingPosition, finalPosition, v)));
            
            // The callback runs only after the movement coroutine has finished.
            activateDiceAction?.Invoke();
        }
    }
}
