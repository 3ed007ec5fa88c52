/*
 * Dispatches each cast to one of four orb actions, chosen by comparing the shared star ability
 * reference against the four configured star abilities. After casting it can raise an orb-move
 * event. VFX spawn only for orbs whose spawn flag is set. When global VFX and enableVFXDelay are
 * both on, the amount-based casts are queued behind a coroutine that waits vfxDelay seconds.
 * Derived classes read starAbilityReference and the devotion and knowledge abilities to override
 * this dispatch.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.GameElements;
using Astrea.Orion;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MultiStarAction", menuName = "Data/Battle/Battle Actions/Orion/MultiStar Action")]
    public class MultiStarAction : BattleAction
    {
        [Header("Cosmic Orb")]
        [SerializeField] private BattleAction cosmicOrbAction;
        [SerializeField] private StarAbility cosmicOrbStarAbility;

        [Header("Devotion Orb")]
        [SerializeField] private BattleAction devotionOrbAction;
        [SerializeField] protected StarAbility devotionOrbStarAbility;

        [Header("Karmic Orb")]
        [SerializeField] private BattleAction karmicOrbAction;
        [SerializeField] private StarAbility karmicOrbStarAbility;

        [Header("Knowledge Orb")]
        [SerializeField] private BattleAction knowledgeOrbAction;
        [SerializeField] protected StarAbility knowledgeOrbStarAbility;

        [Header("Star Ability Reference")]
        [SerializeField] protected StarAbilityReference starAbilityReference;

        [Header("Move Orbs")]
        [SerializeField] private bool moveOrbsAfterCasting;
        /// <summary>
        /// Sent as the payload of OnMoveOrbs after each cast when moveOrbsAfterCasting is set.
        /// </summary>
        [SerializeField, ShowIf(nameof(moveOrbsAfterCasting))] private int moveOrbAmount = 1;
        [SerializeField, ShowIf(nameof(moveOrbsAfterCasting))] private IntEvent OnMoveOrbs;
        [SerializeField, ShowIf(nameof(moveOrbsAfterCasting))] private BattleAction moveOrbsAction;

        [Header("Description")]
        [SerializeField] private bool oneOrbGoodAction;
        [SerializeField, ShowIf(nameof(oneOrbGoodAction))] private StarAbility oneOrbGoodActionStarAbility;
        [SerializeField, ShowIf(nameof(oneOrbGoodAction))] private bool enableOneOrbGoodCustomAmount;
        [SerializeField, ShowIf(nameof(enableOneOrbGoodCustomAmount))] private int oneOrbGoodCustomAmount;

        [Header("VFX")]
        [SerializeField] private bool enableVFXDelay;
        [SerializeField, ShowIf(nameof(enableVFXDelay))] private float vfxDelay;
        [SerializeField] private bool vfxOnSource;
        [SerializeField] private bool spawnVFXCosmicOrb;
        [SerializeField] private bool spawnVFXDevotionOrb;
        [SerializeField] private bool spawnVFXKarmicOrb;
        [SerializeField] private bool spawnVFXKnowledgeOrb;

        public BattleAction CosmicOrbAction => cosmicOrbAction;
        public StarAbility CosmicOrbStarAbility => cosmicOrbStarAbility;
        public BattleAction DevotionOrbAction => devotionOrbAction;
        public StarAbility DevotionOrbStarAbility => devotionOrbStarAbility;
        public BattleAction KarmicOrbAction => karmicOrbAction;
        public StarAbility KarmicOrbStarAbility => karmicOrbStarAbility;
        public BattleAction KnowledgeOrbAction => knowledgeOrbAction;
        public StarAbility KnowledgeOrbStarAbility => knowledgeOrbStarAbility;
        public bool MoveOrbsAfterCasting => moveOrbsAfterCasting;
        public int MoveOrbAmount => moveOrbAmount;
        public BattleAction MoveOrbsAction => moveOrbsAction;
        public bool OneOrbGoodAction => oneOrbGoodAction;
        public StarAbility OneOrbGoodActionStarAbility => oneOrbGoodActionStarAbility;
        public bool EnableOneOrbGoodCustomAmount => enableOneOrbGoodCustomAmount;
        public int OneOrbGoodCustomAmount => oneOrbGoodCustomAmount;


        /// <summary>
        /// True when the given ability is the currently active one.
        /// </summary>
        public bool AddHighlightToDescription(StarAbility starAbility)
        {
            return starAbilityReference.Value == starAbility;
        }

        /// <summary>
        /// Returns the selected orb action's dice logic, so the logic in use follows the active
        /// orb.
        /// </summary>
        protected override DiceActionLogic GetDiceActionLogic()
        {
            return GetBattleAction().DiceActionLogic;
        }

        protected BattleAction GetBattleAction()
        {
            return GetBattleAction(starAbilityReference.Value);
        }

        /// <summary>
        /// Checked in the order cosmic, devotion, karmic; any other value, including one matching
        /// none of the four, falls through to the knowledge orb action.
        /// </summary>
        private BattleAction GetBattleAction(StarAbility starAbilityReferenceToUse)
        {
            if (starAbilityReferenceToUse == cosmicOrbStarAbility)
                return cosmicOrbAction;
            else if (starAbilityReferenceToUse == devotionOrbStarAbility)
                return devotionOrbAction;
            else if (starAbilityReferenceToUse == karmicOrbStarAbility)
                return karmicOrbAction;

            return knowledgeOrbAction;
        }

        public BattleAction GetBattleActionForOneOrbGoodDescription()
        {
            return GetBattleAction(oneOrbGoodActionStarAbility);
        }
        
        /// <summary>
        /// Returns the first orb action whose ability differs from the highlighted one. If the
        /// highlighted ability is karmic, this returns the cosmic action; if it is cosmic, it
        /// returns the devotion action. Knowledge is reached only when the highlighted ability
        /// equals cosmic, devotion and karmic at once.
        /// </summary>
        public BattleAction GetBattleActionOtherOrbsOrbGoodDescription()
        {
            if (oneOrbGoodActionStarAbility != cosmicOrbStarAbility)
                return cosmicOrbAction;
            else if (oneOrbGoodActionStarAbility != devotionOrbStarAbility)
                return devotionOrbAction;
            else if (oneOrbGoodActionStarAbility != karmicOrbStarAbility)
                return karmicOrbAction;

            return knowledgeOrbAction;
        }

        /// <summary>
        /// True only when the active orb is one whose spawnVFX flag is set.
        /// </summary>
        private bool SpawnVFX()
        {
            if ((starAbilityReference.Value == cosmicOrbStarAbility && spawnVFXCosmicOrb) || 
                (starAbilityReference.Value == devotionOrbStarAbility && spawnVFXDevotionOrb) ||
                (starAbilityReference.Value == karmicOrbStarAbility && spawnVFXKarmicOrb) ||
                (starAbilityReference.Value == knowledgeOrbStarAbility && spawnVFXKnowledgeOrb))
                return true;

            return false;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // All three conditions must hold to defer the cast. If the orb is flagged but the
            // delay is off, the effect spawns immediately below without waiting.
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay && SpawnVFX())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXCoroutine(target, amount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            if (SpawnVFX())
            {
                // Placed on the source when vfxOnSource is set, otherwise on the target. The sound
                // plays only if global VFX is enabled.
                SpawnVFX(GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);

                if(IsVFXEnabled())
                    PlaySFX();
            }

            GetBattleAction().CastTargetAmount(target, amount, source);
            CheckMoveOrb();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// Does not recheck SpawnVFX, since the caller only queues it after that check passes.
        /// </summary>
        private IEnumerator VFXCoroutine(GameObject target, int amount, GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(vfxOnSource ? source : target), 6f);

            if (IsVFXEnabled())
                PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            GetBattleAction().CastTargetAmount(target, amount, source);
            CheckMoveOrb();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// These valueless and area overloads skip VFX and the auto-cancel check and only run the
        /// orb action and the orb move.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            GetBattleAction().CastTarget(target, source);
            CheckMoveOrb();
        }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            GetBattleAction().AreaCastTargetAmount(targets, amount, source);
            CheckMoveOrb();
        }

        public override void Cast(GameObject source)
        {
            GetBattleAction().Cast(source);
            CheckMoveOrb();
        }

        public override void CastAmount(int actionValue, GameObject source)
        {
            if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && enableVFXDelay && SpawnVFX())
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(CastAmountVFXCoroutine(actionValue, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }

            if (SpawnVFX())
            {
                // The amount overload always places the effect on the source, whatever vfxOnSource
                // says.
                SpawnVFX(GetVFXOwnerPosition(source), 6f);
                if (IsVFXEnabled())
                    PlaySFX();
            }
            GetBattleAction().CastAmount(actionValue, source);
            CheckMoveOrb();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        private IEnumerator CastAmountVFXCoroutine(int actionValue, GameObject source)
        {
            // Rechecks the orb's spawn flag when the coroutine starts running, since it runs later
            // from the queue.
            if (SpawnVFX())
            {
                SpawnVFX(GetVFXOwnerPosition(source), 6f);
                if (IsVFXEnabled())
                    PlaySFX();
            }

            yield return new WaitForSeconds(vfxDelay);

            GetBattleAction().CastAmount(actionValue, source);
            CheckMoveOrb();
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }

        /// <summary>
        /// Raises the move event and then hands control to the actions queue so the resulting moves
        /// are processed.
        /// </summary>
        protected void CheckMoveOrb()
        {
            if (moveOrbsAfterCasting)
            {
                OnMoveOrbs.Raise(moveOrbAmount);
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
        }
    }
}
