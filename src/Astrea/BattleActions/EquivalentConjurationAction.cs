/*
 * Raises the all-stars event with the cast amount unchanged; only CastAmount is overridden, and
 * any effect comes from listeners of OnActivateAllStarsAbilities.
 */
using UnityEngine;
using GalreNia.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EquivalentConjurationAction", menuName = "Data/Battle/Battle Actions/Orion/EquivalentConjuration Action")]
    public class EquivalentConjurationAction : BattleAction
    {
        #region Editorials
        [Header("Action Specifics")]
        [SerializeField]
        private IntEvent OnActivateAllStarsAbilities;
        #endregion

        public override void CastAmount(int amount, GameObject source)
        {
            OnActivateAllStarsAbilities.Raise(amount);
        }
    }
}
