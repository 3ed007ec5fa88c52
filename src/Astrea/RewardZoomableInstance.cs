/*
 * Zoom behaviour for reward items. It ignores Unity's OnMouseOver and OnMouseExit and zooms on UI
 * pointer events or on explicit joystick calls instead. Pointer zoom is blocked by DisableZoom,
 * and in a shop also when the item is already picked or, for companions, when it is picked or at
 * max level. Joystick calls go straight to the base zoom without these checks.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class RewardZoomableInstance : ZoomableInstance, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Shop")]
        [SerializeField]
        private bool shop;

        [SerializeField]
        private bool dice;

        [SerializeField, ShowIf(nameof(diceShop))]
        private DiceRewardInstance diceRewardInstance;

        [SerializeField, ShowIf(nameof(companionShop))]
        private CompanionRewardInstance companionRewardInstance;

        /// <summary>
        /// This is set from code and, when true, overrides every other condition in CheckIfZoom.
        /// </summary>
        [HideInInspector]
        public bool DisableZoom = false;
        
        /// <summary>
        /// shop and dice together decide which instance is checked: a dice shop uses
        /// diceRewardInstance, and any other shop uses companionRewardInstance.
        /// </summary>
        private bool diceShop => shop && dice;
        private bool companionShop => shop && !dice;

        public override void OnMouseOver()
        {
            return;
        }

        public override void OnMouseExit()
        {
            return;
        }

        public void OnMouseOverJoystick()
        {
            base.OnMouseOver();
        }

        public void OnMouseExitJoystick()
        {
            base.OnMouseExit();
        }

        /// <summary>
        /// Enter and exit apply the same check, so if the check changes while the pointer is over
        /// the item, an exit can be skipped after a zoom-in.
        /// </summary>
        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!CheckIfZoom())
            {
                return;
            }

            base.OnMouseOver();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!CheckIfZoom())
            {
                return;
            }

            base.OnMouseExit();
        }

        private bool CheckIfZoom()
        {
            if (DisableZoom)
            {
                return false;
            }

            // Outside a shop, only DisableZoom can block the zoom.
            if (shop)
            {
                if (diceShop)
                {
                    if (diceRewardInstance.DicePicked)
                    {
                        return false;
                    }
                }
                else
                {
                    if (companionRewardInstance.SentinelPicked || companionRewardInstance.SentinelOnMaxLevel)
                    {
                        return false;
                    }
                }
            }
            
            return true;
        }
    }
}
