using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Every area of the game, in play order.
    /// </summary>
    [CreateAssetMenu(fileName = "AreaEnumsList", menuName = "Data/Map/AreaEnumsList")]
    public class AreaEnumsList : ScriptableObject
    {
        public AreaEnum[] AreaEnums = new AreaEnum[0];
    }
}
