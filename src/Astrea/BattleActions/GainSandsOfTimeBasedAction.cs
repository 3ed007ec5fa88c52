/*
 * Base for actions that grant sands of time. Each cast plays the sound, spawns VFX at the player,
 * and passes an amount from GetSandsOfTimeAmount to the gain effect action. Subclasses override
 * that formula; this base returns 0.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    public class GainSandsOfTimeBasedAction : BattleAction
    {
        [Header("Rewind")]
        [SerializeField] private DefaultEffectAction gainSandsOfTimeEffectAction;

        #region Getters / Setters

        public DefaultEffectAction GainSandsOfTimeEffectAction { get => gainSandsOfTimeEffectAction; }

        public virtual int GetSandsOfTimeAmount(int amount = 0)
        {
            return 0;
        }

        #endregion

        #region Battle

        /// <summary>
        /// No amount is passed here, so an overriding formula receives its default of 0.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(4);
            gainSandsOfTimeEffectAction.CastTargetAmount(target, GetSandsOfTimeAmount(), source);
        }

        /// <summary>
        /// The cast amount is passed into the formula, which may use or ignore it.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            PlaySFX();
            SpawnVFXOnPlayerPosition(4);
            gainSandsOfTimeEffectAction.CastTargetAmount(target, GetSandsOfTimeAmount(amount), source);
        }

        #endregion
    }
}
