/*
 * Resets used runes by raising OnResetUsedRunes inside a no-interaction window, then asks to
 * return to the choose-action state after a three-frame wait. The event is exposed so other
 * actions can raise the same reset.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RefreshAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Refresh Action")]
    public class RefreshAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private VoidEvent OnResetUsedRunes;
        #endregion

        #region Publics
        public VoidEvent OnResetUsedRunesPublic => OnResetUsedRunes;
        #endregion

        public override void Cast(GameObject source)
        {
            GameStateManager.Instance.TryEnterNoInteractionState();
            OnResetUsedRunes.Raise();
            GameStateManager.Instance.TryEnterChooseActionState(WaitForFramesType.ThreeFrames);
        }
    }
}
