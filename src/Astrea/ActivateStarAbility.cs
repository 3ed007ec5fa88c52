/*
 * Star ability asset that runs when its orb is entered or activated. It plays its sound, can raise
 * a flag on the actions queue state, and passes a battle action and value to an OmenLogic to run.
 * OnEnteringStar first activates the configured player effects and then calls
 * OnActivateStarAbility, so both paths end in the same omen call. Subclasses change what is cast
 * by overriding the three virtual getters, while the description text is built from the serialized
 * fields.
 */
namespace Astrea
{
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;
    using NaughtyAttributes;
    using Febucci.Attributes;
    using Astrea.BattleActions;

    [CreateAssetMenu(fileName = "ActivateStarAbility", menuName = "Data/Battle/Effects/Orion/ActivateStar Ability")]
    public class ActivateStarAbility : StarAbility
    {
        [Header("Battle Action")]
        [SerializeField] protected BattleAction battleAction;
        [SerializeField] protected OmenLogic omenLogic;
        [SerializeField] protected int actionValue;
        
        [Header("On Entering Star Actions")]
        [SerializeField] private Effect[] onEnteringStarEffects;

        [Header("DisableEnqueueNormalPurifyCorruptCoroutineAction")]
        [SerializeField] private bool disableEnqueueNormalPurifyCorruptCoroutineAction;
        
        [Header("Evil Constellation")]
        [SerializeField] protected bool evilConstellation = false;
        /// <summary>
        /// Read only when evilConstellation is set; its first active corrupted animal then becomes
        /// the omen's source instead of the player.
        /// </summary>
        [SerializeField, ShowIf("evilConstellation")] protected CurrentCorruptedAnimals currentCorruptedAnimals;

        public int ActionValue => actionValue;
        #region Actions

        /// <summary>
        /// Hook for subclasses; the base returns the serialized actionValue unchanged.
        /// </summary>
        protected virtual int GetModifiedActionValue()
        {
            return actionValue;
        }
        protected virtual BattleAction GetBattleAction()
        {
            return battleAction;
        }

        protected virtual OmenLogic GetOmenLogic()
        {
            return omenLogic;
        }
        #endregion

        #region Description

        public override string GetLocalizedDescription()
        {
            // Reads battleAction and actionValue directly, so overriding the getters above does
            // not change this text.
            return GetLocalizedDescriptionWithCastOrb(battleAction.GetActionDescription(actionValue));
        }

        protected string GetLocalizedDescriptionWithCastOrb(string description)
        {
            return Smart.Format(GetCastOrbLocalizedDescription(), description);
        }

        protected string GetLocalizedDescriptionWithoutFormat()
        {
            return "";
        }
        #endregion

        public override void OnEnteringStar()
        {
            PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();

            for (int i = 0; i < onEnteringStarEffects.Length; i++)
            {
                playerEffects.IsEffectActiveWithActivation(onEnteringStarEffects[i]);
            }

            OnActivateStarAbility();
        }

        public override void OnActivateStarAbility()
        {
            PlaySFX();
            CheckDisableEnqueueNormalPurifyCorruptCoroutineAction();
            // The source argument is the first active corrupted animal for an evil constellation,
            // otherwise GetCastOrbSource, which may be null.
            GetOmenLogic().ActivateOmen(GetBattleAction(), GetModifiedActionValue(), null, evilConstellation? currentCorruptedAnimals.activeCorruptedAnimals.First() : GetCastOrbSource());
        }

        protected GameObject GetCastOrbSource()
        {
            GameObject source = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;
            
            // When the previous game state was the start of the player's turn, the source is null,
            // so the omen is not given the player object as its origin.
            if (ReferenceSingleton<GameStateManager>.Instance.PreviouslyGameState == ReferenceSingleton<GameStateManager>.Instance.StartPlayerTurnState)
            {
                source = null;
            }

            return source;
        }

        protected void CheckDisableEnqueueNormalPurifyCorruptCoroutineAction()
        {
            // Only ever sets the flag to true; nothing here clears it.
            if (disableEnqueueNormalPurifyCorruptCoroutineAction)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.DisableEnqueueNormalPurifyCorruptCoroutineAction = true;
            }
        }
        
    }
}
