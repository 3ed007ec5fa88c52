/*
 * Hooks, flags and numbers for omens outside the other handler groups all sit on this one
 * ScriptableObject asset. There are three kinds of entry point. Modifier pipelines pass a
 * corruption amount through an optional Func and return it unchanged when none is set. Broadcast
 * methods call every delegate in a list, in order. Query methods test or invoke a single hook. Two
 * gift discounts are stored as whole percentages and turned into price factors on request, and
 * ResetSO returns each field to its empty or zero state, clearing lists in place.
 */
using System;
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MiscOmensHandler", menuName = "Data/Battle/Omens System/Handlers/MiscOmensHandler", order = 0)]
    public class MiscOmensHandler : OmensHandler
    {
        /// <summary>
        /// Each of these three takes the pending corruption amount and returns the amount to apply.
        /// Assigning with = replaces an earlier hook; combining Funcs with += would return only the
        /// last one's result.
        /// </summary>
        [NonSerialized] public Func<int, int> OnPlayerCorruptedDiademOfMadnessAction;
        [NonSerialized] public Func<int, int> OnPlayerCorruptedFinalModifierOmenAction;
        [NonSerialized] public Func<int, int> OnEnemyCorruptedDecimatorSkullModifierOmenAction;
        /// <summary>
        /// These lists hold one delegate per registered omen, so several omens can react to the
        /// same dice, reroll, corruption or draw event.
        /// </summary>
        [NonSerialized] public List<Action<DiceTier>> OnSpecificDiceUsedActions = new List<Action<DiceTier>>();
        [NonSerialized] public List<Action<DiceTier>> OnSpecificDiceUsedBeforeCastActions = new List<Action<DiceTier>>();
        [NonSerialized] public List<Action<List<DiceInstance>>> OnPlayerRerollOmenActions = new List<Action<List<DiceInstance>>>();
        [NonSerialized] public List<Action<GameObject, int>> OnPlayerCorruptEnemyOmenActions = new List<Action<GameObject, int>>();
        [NonSerialized] public List<Action<GameObject, int>> OnPlayerCorruptOmenActions = new List<Action<GameObject, int>>();
        [NonSerialized] public List<Action<GameObject>> OnEnemyOverCorruptedOmenActions = new List<Action<GameObject>>();
        [NonSerialized] public Action BottledAuroraOmenAction;
        [NonSerialized] public List<Action> NewRuneOmenActions = new List<Action>();
        [NonSerialized] public Action ShuffleRunesOmenAction;
        [NonSerialized] public List<Action<List<Dice>>> OnStatusDiceDrawnOmenActions = new List<Action<List<Dice>>>();
        [NonSerialized] public Func<bool> StarChartAction;
        [NonSerialized] public Func<bool> SingularitySextantAction;
        [NonSerialized] public Action<int> DivinePrismAction;
        /// <summary>
        /// Both discounts are whole percentages, with 0 meaning no discount; the getters below
        /// convert them into factors.
        /// </summary>
        [NonSerialized] public int MeissasGiftDiscountAmount;
        [NonSerialized] public int SaiphsGiftDiscountAmount;
        /// <summary>
        /// No method in this class reads this list; ResetSO only empties it.
        /// </summary>
        [NonSerialized] public List<StartingEffect> SentinelStartingEffectOmenList = new List<StartingEffect>();
        [NonSerialized] public bool CrimsonVaultOmenActive;
        [NonSerialized] public Action CrimsonVaultReachedGroundZeroAction;

        public int OnPlayerCorruptedDiademOfMadness(int corruptAmount)
        {
            if (OnPlayerCorruptedDiademOfMadnessAction != null)
            {
                return OnPlayerCorruptedDiademOfMadnessAction.Invoke(corruptAmount);
            }

            return corruptAmount;
        }
        
        public int OnPlayerCorruptedFinalModifier(int corruptAmount)
        {
            if (OnPlayerCorruptedFinalModifierOmenAction != null)
            {
                return OnPlayerCorruptedFinalModifierOmenAction.Invoke(corruptAmount);
            }

            return corruptAmount;
        }
        
        public int OnEnemyCorruptedDecimatorSkullModifier(int corruptAmount)
        {
            if (OnEnemyCorruptedDecimatorSkullModifierOmenAction != null)
            {
                return OnEnemyCorruptedDecimatorSkullModifierOmenAction.Invoke(corruptAmount);
            }

            return corruptAmount;
        }

        public void ActivateOnDiceUsedOmens(DiceTier diceTier)
        {
            for (var i = 0; i < OnSpecificDiceUsedActions.Count; i++)
            {
                OnSpecificDiceUsedActions[i].Invoke(diceTier);
            }
        }
        
        /// <summary>
        /// The before-cast variant uses its own list, and no single call fires both lists. An omen
        /// registers in whichever list matches the moment it needs.
        /// </summary>
        public void ActivateOnDiceUsedOmensBeforeCast(DiceTier diceTier)
        {
            for (var i = 0; i < OnSpecificDiceUsedBeforeCastActions.Count; i++)
            {
                OnSpecificDiceUsedBeforeCastActions[i].Invoke(diceTier);
            }
        }

        /// <summary>
        /// The same list instance goes to every hook, so changes one hook makes to it are seen by
        /// the hooks after it.
        /// </summary>
        public void ActivateRerollOmens(List<DiceInstance> diceInstaces)
        {
            for (var i = 0; i < OnPlayerRerollOmenActions.Count; i++)
            {
                OnPlayerRerollOmenActions[i].Invoke(diceInstaces);
            }
        }
        
        /// <summary>
        /// Enemy corruption and general corruption use separate lists. A caller that wants both
        /// sets of reactions must call both methods.
        /// </summary>
        public void ActivateOnCorruptEnemyOmens(GameObject enemyTarget, int corruptAmount)
        {
            for (var i = 0; i < OnPlayerCorruptEnemyOmenActions.Count; i++)
            {
                OnPlayerCorruptEnemyOmenActions[i].Invoke(enemyTarget, corruptAmount);
            }
        }
        
        public void ActivateOnCorruptOmens(GameObject target, int corruptAmount)
        {
            for (var i = 0; i < OnPlayerCorruptOmenActions.Count; i++)
            {
                OnPlayerCorruptOmenActions[i].Invoke(target, corruptAmount);
            }
        }
        
        public void ActivateOnEnemyOverCorruptedOmens(GameObject overCorruptedEnemy)
        {
            for (var i = 0; i < OnEnemyOverCorruptedOmenActions.Count; i++)
            {
                OnEnemyOverCorruptedOmenActions[i].Invoke(overCorruptedEnemy);
            }
        }
        
        public void ActivateBottledAuroraOmen()
        {
            BottledAuroraOmenAction?.Invoke();
        }

        /// <summary>
        /// Only tests whether a hook is assigned and does not fire it, unlike
        /// ActivateBottledAuroraOmen.
        /// </summary>
        public bool IsBottledAuroraActive() => BottledAuroraOmenAction != null;
        
        /// <summary>
        /// Runs the new-rune hooks before the shuffle hook; each half can also be called on its
        /// own.
        /// </summary>
        public void ActivateRuneOmens()
        {
            ActivateNewRuneOmens();
            ActivateShuffleRunesOmen();
        }

        public void ActivateNewRuneOmens()
        {
            for (var i = 0; i < NewRuneOmenActions.Count; i++)
            {
                NewRuneOmenActions[i].Invoke();
            }
        }
        
        public void ActivateShuffleRunesOmen()
        {
            ShuffleRunesOmenAction?.Invoke();
        }
        
        public void ActivateOnStatusDiceDrawnOmens(List<Dice> diceList)
        {
            for (var i = 0; i < OnStatusDiceDrawnOmenActions.Count; i++)
            {
                OnStatusDiceDrawnOmenActions[i].Invoke(diceList);
            }
        }

        /// <summary>
        /// Short-circuits, so the hook runs only when assigned. The result is the hook's own
        /// answer, so an assigned hook can still report false.
        /// </summary>
        public bool IsStarChartActiveActivateAction() => StarChartAction != null && StarChartAction.Invoke();
        
        /// <summary>
        /// Uses the same short-circuit as the star chart query.
        /// </summary>
        public bool IsSingularitySextantActiveActivateAction() => SingularitySextantAction != null && SingularitySextantAction.Invoke();

        public void OnPlayerOrSentinelsCorruptedDivinePrismAction(int corruptionAmount)
        {
            DivinePrismAction?.Invoke(corruptionAmount);
        }
        
        /// <summary>
        /// Turns a whole-percent discount into a price factor: 25 gives (100 - 25) / 100 = 0.75,
        /// 100 gives 0, and 0 or a negative amount gives 1, meaning full price.
        /// </summary>
        public float GetMeissasDiscountAmount()
        {
            if (MeissasGiftDiscountAmount <= 0)
            {
                return 1;
            }

            var value = (100f - MeissasGiftDiscountAmount) / 100f;

            return value;
        }
        
        /// <summary>
        /// Uses the same conversion as the Meissa factor, so 10 gives 0.9.
        /// </summary>
        public float GetSaiphsDiscountAmount()
        {
            if (SaiphsGiftDiscountAmount <= 0)
            {
                return 1;
            }

            var value = (100f - SaiphsGiftDiscountAmount) / 100f;
            return value;
        }

        /// <summary>
        /// Reads the flag only; the ground-zero hook is separate and fires through
        /// GroundZeroReachedCrimsomVaultOmen.
        /// </summary>
        public bool IsCrimsomVaultActive() => CrimsonVaultOmenActive;

        public void GroundZeroReachedCrimsomVaultOmen()
        {
            CrimsonVaultReachedGroundZeroAction?.Invoke();
        }

        /// <summary>
        /// NewRuneOmenActions and ShuffleRunesOmenAction are cleared here along with every other hook.
        /// </summary>
        public override void ResetSO()
        {
            // Lists are cleared rather than reassigned, so the instances created by the field
            // initializers are reused after the reset.
            OnPlayerCorruptedDiademOfMadnessAction = null;
            OnPlayerCorruptedFinalModifierOmenAction = null;
            OnEnemyCorruptedDecimatorSkullModifierOmenAction = null;
            OnSpecificDiceUsedActions.Clear();
            OnSpecificDiceUsedBeforeCastActions.Clear();
            OnPlayerRerollOmenActions.Clear();
            OnPlayerCorruptEnemyOmenActions.Clear();
            OnPlayerCorruptOmenActions.Clear();
            OnEnemyOverCorruptedOmenActions.Clear();
            BottledAuroraOmenAction = null;
            NewRuneOmenActions.Clear();
            ShuffleRunesOmenAction = null;
            OnStatusDiceDrawnOmenActions.Clear();
            StarChartAction = null;
            SingularitySextantAction = null;
            DivinePrismAction = null;
            MeissasGiftDiscountAmount = 0;
            SaiphsGiftDiscountAmount = 0;
            CrimsonVaultOmenActive = false;
            CrimsonVaultReachedGroundZeroAction = null;
            SentinelStartingEffectOmenList.Clear();
        }
    }
}
