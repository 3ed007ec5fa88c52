/*
 * Area action that gives relief to every target, equal to the player's chanting plus one, then
 * gives the player one chanting.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SearingRitualAction", menuName = "Data/Battle/Battle Actions/Sothis/SearingRitual Action")]
    public class SearingRitualAction : BattleAction
    {
        [Header("Searing Ritual")]
        [SerializeField] private ReliefDefaultEffectAction reliefDefaultEffectAction;
        [SerializeField] private DefaultEffectAction chantingAction;
        [SerializeField] private Effect chantingEffect;

        #region Getters / Setters

        public ReliefDefaultEffectAction ReliefDefaultEffectAction { get => reliefDefaultEffectAction; }
        public DefaultEffectAction ChantingAction { get => chantingAction; }

        public int GetReliefAmount()
        {
            // Example: chanting 2 gives 3 relief, and no chanting gives 1.
            return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().IsEffectActiveGetAmount(chantingEffect, false) + 1;
        }

        #endregion

        #region Battle

        public override void AreaCastTarget(System.Collections.Generic.List<GameObject> targets, GameObject source)
        {
            // Relief is computed before the chanting gain, so this cast's own chanting is not
            // counted. Relief uses ReliefDefaultEffectAction, so a player source also adds soul
            // heat and can be doubled.
            reliefDefaultEffectAction.AreaCastTargetAmount(targets, GetReliefAmount(), source);
            // The chanting always goes to the player object, whatever the targets are.
            chantingAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, 1, source);
        }

        #endregion
    }
}
