/*
 * Fills a row with one die item per inventory entry and moves a gamepad highlight across them.
 * Populate adds the items to zoomableInstances, InitializeInspect highlights the first,
 * UpdateInspection moves the highlight one item per input and stops at either end of the row, and
 * Store destroys the items so the row can be filled again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// A row of the starter dice sets panel: one item per die of the set, showing its name and
    /// amount. With a gamepad, left and right move through the items and cancel leaves them.
    /// </summary>
    public class StarterDiceHorizontalSet : HorizontalSet<InventoryItem, ZoomableInstance>
    {
        [SerializeField] private ZoomableInstance diceItemPrefab;
        [SerializeField] private Transform diceItemsTransform;

        /// <summary>
        /// Items are appended to the list, so Store must empty the row before another Populate.
        /// </summary>
        public override void Populate(List<InventoryItem> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false)
        {
            base.Populate(itemList, indexHorizontalSet, publishedId, setId, isSelected);
            for (int i = 0; i < itemList.Count; i++)
            {
                ZoomableInstance diceItem = Instantiate(diceItemPrefab, diceItemsTransform);
                diceItem.name = itemList[i].dice.name;
                // An entry with amount 3 reads "<DiceName> x3".
                diceItem.GetComponentInChildren<TextMeshProUGUI>().text = itemList[i].dice.DiceName + " x" + itemList[i].amount;
                zoomableInstances.Add(diceItem);
            }
        }

        /// <summary>
        /// Returns true only when cancel ends inspection. Cancel is checked before movement, and
        /// right is checked before left.
        /// </summary>
        public override bool UpdateInspection()
        {
            int index = currentZoomableInstanceIndex;
            if (inputManager.GetCancelButtonUp())
            {
                DisableInspection();
                return true;
            }
            if (inputManager.GetHorizontalAxisRight())
            {
                // With 4 items at index 3, Min(4, 3) keeps 3, so nothing changes and nothing is
                // highlighted again.
                index = Mathf.Min(index + 1, zoomableInstances.Count - 1);
            }
            else if (inputManager.GetHorizontalAxisLeft())
            {
                index = Mathf.Max(index - 1, 0);
            }
            if (index == currentZoomableInstanceIndex)
            {
                return false;
            }
            // Calling exit before hover keeps only one item highlighted.
            currentZoomableInstance.OnMouseExit();
            currentZoomableInstanceIndex = index;
            currentZoomableInstance = zoomableInstances[index];
            currentZoomableInstance.OnMouseOver();
            return false;
        }

        /// <summary>
        /// An empty row never starts inspection.
        /// </summary>
        protected override void InitializeInspect()
        {
            if (zoomableInstances.Count == 0)
            {
                return;
            }
            OnToggleMouseExit();
            isInspecting = true;
            currentZoomableInstanceIndex = 0;
            currentZoomableInstance = zoomableInstances[0];
            currentZoomableInstance.OnMouseOver();
        }

        /// <summary>
        /// Also clears isInspecting, which ends any open inspection.
        /// </summary>
        public override void Store()
        {
            for (int i = 0; i < zoomableInstances.Count; i++)
            {
                Destroy(zoomableInstances[i].gameObject);
            }
            zoomableInstances.Clear();
            currentZoomableInstance = null;
            isInspecting = false;
        }
    }
}
