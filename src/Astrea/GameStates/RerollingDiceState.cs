/*
 * A game state for the dice roll. On start it sets the time scale from battle speed and runs the
 * base start, then after a configured delay points physics gravity along z with a configured
 * strength. Ending resets z gravity to 9.81 before the base teardown.
 */
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "RerollingDiceState", menuName = "Data/Battle/Game States/Rerolling Dice State")]
    public class RerollingDiceState : GameState
    {
        [Header("Rolling Variables")]
        [SerializeField] private FloatReference zGravityFloatReference;
        [SerializeField] private FloatReference timeToIncreaseGravityFloatReference;

        public override void OnStartState()
        {
            ReferenceSingleton<GameplayHandler>.Instance.SetTimeScaleSpeedBasedOnBattleSpeed();
            base.OnStartState();

            // The gravity change runs on the shared coroutine handler after
            // timeToIncreaseGravityFloatReference seconds, not at once.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, timeToIncreaseGravityFloatReference.Value, () =>
             {
                 Physics.gravity = new Vector3(0, 0, zGravityFloatReference.Value);
             });
        }

        public override void OnEndState()
        {
            Physics.gravity = new Vector3(0, 0, 9.81f);
            base.OnEndState();
        }
    }
}
