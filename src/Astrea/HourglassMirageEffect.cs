/*
 * Hourglass Mirage makes the turn manager jump the next turn when activated, and reports 0 as its
 * activated amount.
 */
namespace Astrea
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "HourglassMirageEffect", menuName = "Data/Battle/Effects/Sothis/HourglassMirage Effect")]
    public class HourglassMirageEffect : Effect
    {
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<TurnManager>.Instance.JumpNextTurn();
            return 0;
        }
    }
}
