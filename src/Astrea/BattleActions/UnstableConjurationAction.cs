/*
 * Raises OnActivateRandomStarAbility with the cast amount unchanged; only CastAmount is
 * overridden, and what gets activated is decided by the event's listeners.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "UnstableConjurationAction", menuName = "Data/Battle/Battle Actions/Orion/UnstableConjuration Action")]
    public class UnstableConjurationAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private IntEvent OnActivateRandomStarAbility;
        #endregion

        public override void CastAmount(int amount, GameObject source)
        {
            OnActivateRandomStarAbility.Raise(amount);
        }
    }
}
