/*
 * Relief effect action that adds one soul heat whenever the player is the source of a single or
 * area cast. While the player is in bloody solstice, it also doubles the amount handed to
 * DefaultCast.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ReliefDefaultEffectAction", menuName = "Data/Battle/Battle Actions/Sothis/ReliefDefaultEffect Action")]
    public class ReliefDefaultEffectAction : DefaultEffectAction
    {
        [Header("Soul Heat")]
        [SerializeField] private SoulHeat soulHeat;

        #region Battle

        public override void AreaCastTargetAmount(System.Collections.Generic.List<GameObject> targets, int amount, GameObject source)
        {
            // An area cast adds soul heat once for the whole target list, not once per target.
            CheckIncreaseSoulHeat(source);
            base.AreaCastTargetAmount(targets, amount, source);
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            CheckIncreaseSoulHeat(source);
            base.CastTargetAmount(target, amount, source);
        }

        /// <summary>
        /// Sources other than the player leave soul heat unchanged.
        /// </summary>
        private void CheckIncreaseSoulHeat(GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                soulHeat.ModifySoulHeat(1);
            }
        }

        public override void DefaultCast(GameObject target, int amount, GameObject source, bool effectFeedback, bool gainingEffectVFXAndSFX)
        {
            BattleHandler battleHandlerInstance = ReferenceSingleton<BattleHandler>.Instance;
            // Example: 3 relief from the player under bloody solstice becomes 6. An enemy source
            // is never doubled.
            if (battleHandlerInstance.IsSourcePlayer(source) && battleHandlerInstance.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBloodySolstice())
            {
                amount *= 2;
            }

            // The base method receives the possibly doubled amount.
            base.DefaultCast(target, amount, source, effectFeedback, gainingEffectVFXAndSFX);
        }

        #endregion
    }
}
