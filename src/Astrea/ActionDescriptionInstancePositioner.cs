/*
 * Keeps the tooltip instance inside the screen, working in screen pixels against Screen.width and
 * Screen.height. AdjustAnchor starts at the top anchor and reads the pivot set by SetAlignment to
 * choose its fallbacks: first the bottom anchor, then a right or left anchor, clamping the edges
 * after each choice. Rect sizes are converted to pixels with the tooltip canvas scale factor. Each
 * move tells ActionDescriptionPanel which side gets its extra tag column.
 */
using UnityEngine;
using GalreNia.Variables;
namespace Astrea{ 
public class ActionDescriptionInstancePositioner : MonoBehaviour{
[Header("Components")]
[SerializeField] ActionDescriptionInstance actionDescriptionInstance;
[SerializeField] GameObject actionDescriptionInstanceExtraTags;
[SerializeField] ActionDescriptionPanel actionDescriptionPanel;
[SerializeField] Transform topAnchorPoint;
[SerializeField] Transform bottomAnchorPoint;
[SerializeField] Transform rightAnchorPoint;
[SerializeField] Transform leftAnchorPoint;
[SerializeField] float padding;
[SerializeField] float actionDescriptionInstanceMargin;
[Header("Reference")]
[SerializeField] private CanvasReference tooltipCanvas;

/// <summary>
/// Empty rather than null, so lookups work before any override is set.
/// </summary>
PositionOverride[] positionOverrides = new PositionOverride[0];

private RectTransform actionDescriptionInstanceRect;
void Awake()
{
	actionDescriptionInstanceRect = actionDescriptionInstance.GetComponent<RectTransform>();
}

/// <summary>
/// AdjustAnchor reads the alignment back from this pivot, so this must be called first. A
/// bottom-center pivot grows the tooltip upward from its position and a top-center pivot grows it
/// downward; center takes precedence over upAlignment.
/// </summary>
public void SetAlignment(bool upAlignment, bool centerAlignment = false)
{
	if (centerAlignment)
	{
		actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 0.5f);
		return;
	}

	if (upAlignment)
	{
		actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 0f);
		return;
	}
	actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 1f);
}

public void AdjustAnchor(bool downAlignmentWithoutVerticalPadding)
{
	// Restarts from the top anchor on every call, so clamping from an earlier call does not
	// accumulate.
	actionDescriptionInstance.transform.position = topAnchorPoint.position;
	bool actionDescriptionInstanceInDownPivot = actionDescriptionInstanceRect.pivot == new Vector2(0.5f, 0f);
	actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
	if (actionDescriptionInstanceInDownPivot)
	{
		// Example: y 900, height 300, margin 20, padding 10 and scale 2 put the top at 900 + 580 =
		// 1480, above a 1080 screen, so the bottom is tried.
		if ((Screen.height - (actionDescriptionInstance.transform.position.y + GetTooltipHeightWithMarginAndPadding())) < 0)
		{
			TooltipNotVisibleOnTopTryBottom();
		}
		else
		{
			CheckSidesPadding();
		}

		return;
	}


    if (downAlignmentWithoutVerticalPadding)
    {
        CheckSidesPadding();
    }
    else
    {
        CheckVerticalPaddingDownAlignment();
        CheckSidesPadding();
    }
}

/// <summary>
/// With a top-center pivot the bottom edge is one scaled height below y; an overshoot below zero
/// raises the tooltip by that amount.
/// </summary>
private void CheckVerticalPaddingDownAlignment()
{
	var rectTop = actionDescriptionInstanceRect.rect.height - actionDescriptionInstanceMargin + padding;
	float sizeTop = rectTop * tooltipCanvas.Value.scaleFactor;

	float diffDown = actionDescriptionInstance.transform.position.y - sizeTop;
	if (diffDown < 0)
	{
		Vector3 newPosition = actionDescriptionInstance.transform.position;
		newPosition.y -= diffDown;
		actionDescriptionInstance.transform.position = newPosition;
		actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
	}
}

private void CheckSidesPadding()
{
	// Half the width is used because the pivot is centered horizontally. Example: width 400,
	// padding 10, margin 20 and scale 2 give 380 pixels; at x 1800 on a 1920 screen, x moves to
	// 1540.
	var rect = (actionDescriptionInstanceRect.rect.width / 2f) + padding - actionDescriptionInstanceMargin;
	float size = rect * tooltipCanvas.Value.scaleFactor;

	float diffRight = Screen.width - (actionDescriptionInstance.transform.position.x + size);
	if (diffRight < 0)
	{
		Vector3 newPosition = actionDescriptionInstance.transform.position;
		newPosition.x += diffRight;
		actionDescriptionInstance.transform.position = newPosition;
		actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(false);
	}
	else
	{
		float diffLeft = actionDescriptionInstance.transform.position.x - size;
		if (diffLeft < 0)
		{
			Vector3 newPosition = actionDescriptionInstance.transform.position;
			newPosition.x -= diffLeft;
			actionDescriptionInstance.transform.position = newPosition;
			actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
		}
	}
	// When the tag column is shown, its offset widens the check, but this pass only picks the
	// column's side and does not move the tooltip; overflow on the right takes precedence.
	if(GetActionDescriptionInstanceExtraTagsExtraWidth() > 0)
	{
		rect+= GetActionDescriptionInstanceExtraTagsExtraWidth();
		size = rect * tooltipCanvas.Value.scaleFactor;

		diffRight = Screen.width - (actionDescriptionInstance.transform.position.x + size);
		if (diffRight < 0)
		{
			actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(false);
			return;
		}

		float diffLeft = actionDescriptionInstance.transform.position.x - size;
		if (diffLeft < 0)
		{
			actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
		}
	}
}

/// <summary>
/// Returns zero while the column is hidden, otherwise the panel's fixed column offset in canvas
/// units.
/// </summary>
private float GetActionDescriptionInstanceExtraTagsExtraWidth()
{
	if (!actionDescriptionInstanceExtraTags.activeInHierarchy)
	{
		return 0f;
	}

	return actionDescriptionPanel.ActionDescriptionInstanceExtraTagsXPosition;
}

/// <summary>
/// A BOTTOM override replaces the bottom anchor. The pivot set here stays for later AdjustAnchor
/// calls unless SetAlignment runs again.
/// </summary>
private void TooltipNotVisibleOnTopTryBottom()
{
	PositionOverride positionOverride = GetPositionOverride(PositionOverrideType.BOTTOM);

	Vector3 positionOverridePosition = positionOverride != null ? positionOverride.positionOverridePosition : bottomAnchorPoint.position;
	if (positionOverridePosition.y - GetTooltipHeightWithMarginAndPadding() < 0)
	{
		TryChangeToRightOrLeftAnchor();
		CheckVerticalPadding();
	}
	else
	{
		actionDescriptionInstance.transform.position = positionOverridePosition;
		actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
		actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 1f);
		CheckSidesPadding();
	}
}

/// <summary>
/// The pivot is centered here, so half the scaled height extends each way; the bottom is checked
/// only when the top fits.
/// </summary>
private void CheckVerticalPadding()
{
	float rectTop, rectBot;
	var rect = actionDescriptionInstanceRect.rect;
	rectTop = ((rect.height / 2f) - actionDescriptionInstanceMargin + padding);
	rectBot = ((rect.height / 2f) - actionDescriptionInstanceMargin + padding);

	float sizeTop = rectTop * tooltipCanvas.Value.scaleFactor;
	float sizeBot = rectBot * tooltipCanvas.Value.scaleFactor;

	float diffUp = Screen.height - (actionDescriptionInstance.transform.position.y + sizeTop);
	if (diffUp < 0)
	{
		Vector3 newPosition = actionDescriptionInstance.transform.position;
		newPosition.y += diffUp;
		actionDescriptionInstance.transform.position = newPosition;
	}
	else
	{
		float diffDown = actionDescriptionInstance.transform.position.y - sizeBot;
		if (diffDown < 0)
		{
			Vector3 newPosition = actionDescriptionInstance.transform.position;
			newPosition.y -= diffDown;
			actionDescriptionInstance.transform.position = newPosition;
		}
	}
}

/// <summary>
/// If the right point's edge, measured with half the width plus the tag column offset, passes
/// Screen.width, the LEFT override or left anchor is used and the column goes left. No horizontal
/// clamp follows.
/// </summary>
private void TryChangeToRightOrLeftAnchor()
{
	PositionOverride positionOverride = GetPositionOverride(PositionOverrideType.RIGHT);

	Vector3 positionOverridePosition = positionOverride != null ? positionOverride.positionOverridePosition : rightAnchorPoint.position;
	float rectWithExtraTagsWidth = actionDescriptionInstanceRect.rect.width / 2f + GetActionDescriptionInstanceExtraTagsExtraWidth();
	var rectRight = (positionOverridePosition).x + padding - actionDescriptionInstanceMargin + rectWithExtraTagsWidth * tooltipCanvas.Value.scaleFactor;
	float diffRight = Screen.width - rectRight;
	if (diffRight < 0)
	{
		PositionOverride positionOverrideLeft = GetPositionOverride(PositionOverrideType.LEFT);

		var positionOverridePositionLeft = positionOverrideLeft != null ? positionOverrideLeft.positionOverridePosition : leftAnchorPoint.position;
		actionDescriptionInstance.transform.position = positionOverridePositionLeft;
		actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(false);
	}
	else
	{
		actionDescriptionInstance.transform.position = positionOverridePosition;
		actionDescriptionPanel.SetActionDescriptionInstanceExtraTagsLeftOrRightPosition(true);
	}

	actionDescriptionInstanceRect.pivot = new Vector2(0.5f, 0.5f);
}

private float GetTooltipHeightWithMarginAndPadding()
{
	return (actionDescriptionInstanceRect.rect.height - actionDescriptionInstanceMargin + padding) * tooltipCanvas.Value.scaleFactor;
}

public void OverridePositions(PositionOverride[] positionOverrides)
{
	this.positionOverrides = positionOverrides;
}

public void ResetOverridePositions()
{
	// An empty array makes every lookup return null, which restores the anchor transforms.
	positionOverrides = new PositionOverride[0];
}

/// <summary>
/// The first match wins, so later entries of the same type are ignored; null means falling back to
/// the anchor transform.
/// </summary>
private PositionOverride GetPositionOverride(PositionOverrideType positionOverrideType)
{
	for (int i = 0; i < positionOverrides.Length; i++)
	{
		if (positionOverrides[i].positionOverrideType == positionOverrideType)
		{
			return positionOverrides[i];
		}
	}

	return null;
}
}
}
