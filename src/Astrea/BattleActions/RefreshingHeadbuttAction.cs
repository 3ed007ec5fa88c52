namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "RefreshingHeadbuttAction", menuName = "Data/Battle/Battle Actions/Cellarius/RefreshingHeadbutt Action")]
    /// <summary>
    /// Used by Cellarius
    /// Purify and applies the extended action only if the target has the minimum
    /// wave amount. Then wave amount decreases and/or gets applied
    /// </summary>
    public class RefreshingHeadbuttAction : PurifyMinimunWaveAction
    {
        [Header("Reset Used Runes")]
        [SerializeField] private GalreNia.Events.VoidEvent OnResetUsedRunes;

        [SerializeField] private RefreshAction refreshAction;
        public RefreshAction RefreshAction { get => this.refreshAction; }

        /// <summary>
        /// On reaching the wave threshold, this raises the event that resets used runes.
        /// </summary>
        public override void MinimunWaveAction(GameObject source)
        {
            OnResetUsedRunes.Raise();
        }
    }
}
