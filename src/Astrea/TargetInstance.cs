using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The clickable target area of a unit (player, companion or enemy). Hovering it with an action
    /// in hand shows the target marker; choosing it hides the marker again.
    /// </summary>
    public class TargetInstance : MonoBehaviour
    {
        [Header("Target")]
        [SerializeField] private TargetEnum targetEnum;

        [Header("Components")]
        [SerializeField] private GameObject targetHighlight;

        public TargetEnum TargetEnum => targetEnum;

        public void OnMouseOver()
        {
            targetHighlight.SetActive(true);
        }

        public void OnMouseExit()
        {
            targetHighlight.SetActive(false);
        }

        public void OnClick()
        {
            targetHighlight.SetActive(false);
        }
    }
}
