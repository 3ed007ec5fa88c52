using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Makes the map button unclickable while the game itself is in the map state.
    /// </summary>
    [CreateAssetMenu(fileName = "MapButtonDescriptionData", menuName = "Data/UIDescriptionData/MapButtonDescriptionData")]
    public class MapButtonDescriptionData : ButtonDescriptionData
    {
        /// <summary> 
        /// Check whether or not the button should be clickable
        /// </summary> 
        public override bool IsButtonClickable()
        {
            return GameStateManager.Instance.CurrentState != GameStateManager.Instance.MapState;
        }
    }
}
