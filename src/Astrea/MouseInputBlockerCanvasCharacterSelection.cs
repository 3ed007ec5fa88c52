using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Canvas that blocks the input of the character selection while its transitions play; the
    /// transitions turn its object on and off.
    /// </summary>
    public class MouseInputBlockerCanvasCharacterSelection : MonoBehaviour
    {
        public bool IsActive()
        {
            return gameObject.activeInHierarchy;
        }
    }
}
