/*
 * Applies a fixed hex, then draws dice: hexAction is cast with the serialized hexAmount, then
 * drawAction with the caller's amount.
 */
using Astrea.GameStates;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DrawGainHexDieAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/DrawGainHexDie Action")]
    public class DrawGainHexDieAction : BattleAction
    {
        [Header("Draw Gain Hex Die Action")]
        [SerializeField] private HexAction hexAction;
        [SerializeField] private int hexAmount;
        [SerializeField] private DrawAction drawAction;

        public HexAction HexAction => hexAction;
        public int HexAmount => hexAmount;
        public DrawAction DrawAction => drawAction;

        public override void CastAmount(int amount, GameObject source)
        {
            // The hex comes first and does not depend on the draw; if drawAction's condition fails
            // it returns without drawing, but the hex is already applied.
            hexAction.CastAmount(hexAmount, source);
            drawAction.CastAmount(amount, source);
        }
    }
}
