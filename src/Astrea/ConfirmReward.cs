using System;

namespace Astrea
{
    /// <summary>
    /// A reward that needs the player to pick and confirm something first (destroy, duplicate or
    /// forge a die). The callback runs only once the choice is confirmed, so a shop charges gold
    /// only then.
    /// </summary>
    public abstract class ConfirmReward : Reward
    {
        public override void GetReward()
        {
            GetReward(null);
        }

        public abstract void GetReward(Action OnAfterConfirmingAction = null);
    }
}
