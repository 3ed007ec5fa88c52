/*
 * Tutorial player turn that skips the normal start exactly once. The first OnStartTurn clears
 * skipPlayerStartTurn and raises its own event instead of running PlayerTurn's start; later calls
 * behave like PlayerTurn.
 */
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerTurnTutorial", menuName = "Data/Battle/Turns/PlayerTurnTutorial")]
    public class PlayerTurnTutorial : PlayerTurn
    {
        [SerializeField] private VoidEvent OnPlayerTurnTutorialStartedSkipPlayerStartTurn;

        public bool skipPlayerStartTurn = true;
        public override void OnStartTurn()
        {
            if (!skipPlayerStartTurn)
                base.OnStartTurn();
            else
            {
                // The flag lives on the asset and is public, so it can be set back to true to skip
                // again.
                skipPlayerStartTurn = false;
                OnPlayerTurnTutorialStartedSkipPlayerStartTurn.Raise();
            }

        }
    }
}
