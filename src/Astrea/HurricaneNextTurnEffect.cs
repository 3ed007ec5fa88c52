/*
 * Converts itself into the hurricane active effect. On activation it adds that effect to the owner
 * with its own amount and then removes itself. The active effect is reached through the player
 * effects list, whose draw text this effect's description also borrows.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.Serialization;

namespace Astrea
{
    /// <summary>
    /// This class represents the Hurricane Next Turn Effect.
    /// Hurricane Next Turn Effect -> add Hurricane Active Effect to the next turn.
    /// </summary>
    [CreateAssetMenu(fileName = "HurricaneNextTurnEffect", menuName = "Data/Battle/Effects/Austra/HurricaneNextTurn Effect")]
    public class HurricaneNextTurnEffect : Effect
    {
        #region FIELDS

        [SerializeField]
        private PlayerEffectsList playerEffectsList;

        #endregion
        #region GETTERS && SETTERS

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), playerEffectsList.HurricaneActiveEffect.GetDrawActionDescription());
        }
        
        #endregion

        #region EFFECT METHODS
        
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            unitEffects.AddEffect(playerEffectsList.HurricaneActiveEffect, amount);
            // Removed after the add, so the owner ends up holding the active effect in its place.
            unitEffects.RemoveEffect(this, false);
            return amount;
        }
        #endregion
    }
}
