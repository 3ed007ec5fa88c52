/*
 * Sets the mask's minimum height while the details sit directly under this object, then moves them
 * back inside the mask.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapSideDetail : MonoBehaviour
{
    [SerializeField]
    private Transform detailsContainer;

    [SerializeField]
    private LayoutElement maskContainer;

    public void SetHeight(float height)
    {
        detailsContainer.SetParent(transform);
        maskContainer.minHeight = height;
        detailsContainer.SetParent(maskContainer.gameObject.transform);
    }
}
