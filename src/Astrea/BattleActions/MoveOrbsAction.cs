/*
 * Raises the orb-move event with the amount, negated when moveOrbsAntiClockwise is set: amount 2
 * is sent as 2, or as -2 in anticlockwise mode, so the sign carries the direction flag.
 */
using NaughtyAttributes;
using UnityEngine;
using GalreNia.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MoveOrbsAction", menuName = "Data/Battle/Battle Actions/Orion/MoveOrbs Action")]
    public class MoveOrbsAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private IntEvent OnMoveOrbs;
        [SerializeField]
        private bool moveOrbsAntiClockwise;
        #endregion

        public override void CastAmount(int amount, GameObject source)
        {
            OnMoveOrbs.Raise(moveOrbsAntiClockwise ? -amount : amount);
        }
    }
}
