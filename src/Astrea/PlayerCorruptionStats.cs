using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The hero's corruption: the gauge fills as the hero is corrupted, and a full gauge costs a
    /// heart, after which the gauge is emptied again.
    /// </summary>
    public class PlayerCorruptionStats : CorruptionStats
    {
        [Header("Player Corruption")]
        [SerializeField] private int playerMaxCorruption = 7;

        [Header("Omens")]
        [SerializeField] private HeveliusOmensHandler heveliusOmensHandler;
        [SerializeField] private SothisOmensHandler sothisOmensHandler;

        [Header("Events")]
        [SerializeField] private FloatEvent OnPlayerPurifiedCorrupted;

        private bool completelyCorrupted;

        #region Getters
        public HeveliusOmensHandler HeveliusOmensHandler => heveliusOmensHandler;
        public SothisOmensHandler SothisOmensHandler => sothisOmensHandler;
        public bool CompletelyCorrupted => completelyCorrupted;
        #endregion

        private PlayerSpriteControl playerSpriteControl => spriteControl as PlayerSpriteControl;

        public void SetCompletelyCorrupted(bool value)
        {
            completelyCorrupted = value;
        }

        /// <summary>
        /// The battle starts with an empty gauge.
        /// </summary>
        public void Initialize()
        {
            maxCorruption = playerMaxCorruption;
            ResetCurrentCorruption();
            // Clearing this lets the next feedback start a new coroutine.
            spawnFeedbackCoroutine = null;
        }

        public void EndOfBattleInitialize()
        {
            completelyCorrupted = false;
            ResetCurrentCorruption();
        }

        /// <summary>
        /// Listener of the reset raised once a lost (or saved) heart has been shown.
        /// </summary>
        public void OnResetPlayerCurrentCorruption()
        {
            ResetCurrentCorruption();
        }

        private void ResetCurrentCorruption()
        {
            currentCorruption = 0;
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);
        }

        protected override void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            base.UpdateCorruption(corruptionPurifyModifierEnum);
            OnPlayerPurifiedCorrupted.Raise(currentCorruption);
        }

        /// <summary>
        /// A full gauge makes the hero lose a heart; any other corruption only shows the hit.
        /// </summary>
        protected override void CorruptedMoreThanPurified()
        {
            if (currentCorruption >= maxCorruption)
            {
                completelyCorrupted = true;
                playerSpriteControl.OnReceiveCorruptionAndLoseHeartPlayReceiveDamage();
            }
            else
            {
                spriteControl.OnReceiveCorruption();
            }
        }

        protected override void PurifiedMoreThanCorrupted()
        {
            spriteControl.OnReceivePurify();
        }

        public override bool IsDefeated()
        {
            return currentCorruption >= maxCorruption;
        }
    }
}
