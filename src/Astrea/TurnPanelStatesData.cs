using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Look of the turn panel while a given turn is running. Each Turn asset names one; nothing
    /// reads its contents yet.
    /// </summary>
    [CreateAssetMenu(fileName = "TurnPanelStatesData", menuName = "Data/Battle/Turns/Turn Panel States Data")]
    public class TurnPanelStatesData : ScriptableObject
    {
    }
}
