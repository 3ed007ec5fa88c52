using GalreNia.Events;
using UnityEngine;

namespace Astrea.GameStates
{
    /// <summary>
    /// The state while the player is on the map choosing the next node: the map is shown on entry.
    /// </summary>
    [CreateAssetMenu(fileName = "MapState", menuName = "Data/Battle/Game States/Map State")]
    public class MapState : GameState
    {
        [Header("Map")]
        [SerializeField] private BoolEvent OnToggleMap;

        public override void OnStartState()
        {
            base.OnStartState();

            if (OnToggleMap)
            {
                OnToggleMap.Raise(true);
            }
        }
    }
}
