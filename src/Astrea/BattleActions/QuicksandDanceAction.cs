/*
 * Grants sands of time equal to the player's chanting plus one, then gives the target chanting
 * equal to the cast amount.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "QuicksandDanceAction", menuName = "Data/Battle/Battle Actions/Sothis/QuicksandDance Action")]
    public class QuicksandDanceAction : GainSandsOfTimeBasedAction
    {
        [Header("Chanting")]
        [SerializeField] private DefaultEffectAction gainChantingEffectAction;
        [SerializeField] private ChantingEffect chantingEffect;

        #region Getters / Setters

        public DefaultEffectAction GainChantingEffectAction { get => gainChantingEffectAction; }

        public override int GetSandsOfTimeAmount(int amount = 0)
        {
            // The amount argument is ignored. Example: chanting 2 gives 3 sands, and no chanting
            // gives 1.
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(chantingEffect, false) + 1;
        }

        #endregion

        #region Battle

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The base cast reads chanting before the gain below runs, so chanting added by this
            // cast does not raise its own sands.
            base.CastTarget(target, source);
            gainChantingEffectAction.CastTargetAmount(target, amount, source);
        }

        #endregion
    }
}
