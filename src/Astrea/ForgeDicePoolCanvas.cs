/*
 * This component sits on the pooled forge canvas and forwards the after-confirm callback to its
 * ForgeDicePanel, which ForgeDiceReward reaches through GetComponent.
 */
using GalreNia.Events;
using NaughtyAttributes;
using Rewired;
using TMPro;
using UnityEngine;
using GalreNia.Variables;

namespace Astrea
{
    public class ForgeDicePoolCanvas : MonoBehaviour
    {
        [Header("Configs")]
        [SerializeField]
        private ForgeDicePanel forgeDicePanel;

        public void SetOnAfterConfirmingAction(System.Action OnActionAfterConfirmingAction = null)
        {
            forgeDicePanel.SetOnAfterConfirmingAction(OnActionAfterConfirmingAction);
        }
    }
}
