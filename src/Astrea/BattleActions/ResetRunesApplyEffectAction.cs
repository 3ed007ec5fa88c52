/*
 * Applies effectAction with the cast amount through targetToApplyLogic, then resets used runes by
 * raising the reset event owned by the referenced RefreshAction. Both steps run inside the same
 * no-interaction window and three-frame return that RefreshAction uses.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ResetRunesApplyEffectAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ResetRunesApplyEffect Action")]
    public class ResetRunesApplyEffectAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private BattleAction effectAction;
        [SerializeField]
        private OmenLogic targetToApplyLogic;
        [SerializeField]
        private RefreshAction refreshAction;
        #endregion

        #region Publics
        public BattleAction EffectAction => effectAction;
        public RefreshAction RefreshAction => refreshAction;
        #endregion

        public override void CastAmount(int amount, GameObject source)
        {
            GameStateManager gameState = GameStateManager.Instance;
            gameState.TryEnterNoInteractionState();
            // The effect is applied before the runes reset, and no explicit target is passed.
            targetToApplyLogic.ActivateOmen(effectAction, amount, null, source, CorruptionPurifyModifierEnum.NONE);
            refreshAction.OnResetUsedRunesPublic.Raise();
            gameState.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
