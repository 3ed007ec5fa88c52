using UnityEngine;

public static class CanvasPositioningExtensions
{
	/// <summary>
	/// Calculates the canvas position corresponding to a world position.<br></br><br></br>
	/// Camera is an optional parameter - the main camera will be used if one isn't defined.
	/// </summary>
	public static Vector3 WorldToCanvasPosition(this Canvas canvas, Vector3 worldPosition, Camera camera = null)
	{
		// Ensure a valid camera is set
		if (camera == null) { camera = Camera.main; }

		// Calculate the position of the world object on the screen
		Vector3 viewportPosition = camera.WorldToViewportPoint(worldPosition);

		// Using the viewport position, convert to canvas position
		return ViewportToCanvasPosition(canvas, viewportPosition);
	}

	/// <summary>
	/// Calculates the canvas position corresponding to a screen position.
	/// </summary>
	public static Vector3 ScreenToCanvasPosition(this Canvas canvas, Vector3 screenPosition)
	{
		// Need to convert to a percentage of the viewport
		Vector3 viewportPosition = new Vector3(screenPosition.x / Screen.width, screenPosition.y / Screen.height, 0f);

		// Using the viewport position, convert to canvas position
		return ViewportToCanvasPosition(canvas, viewportPosition);
	}

	/// <summary>
	/// Calculates the canvas position corresponding to a viewport position.
	/// </summary>
	public static Vector3 ViewportToCanvasPosition(this Canvas canvas, Vector3 viewportPosition)
	{
		// Get the canvas's rectTransform component
		Vector2 sizeDelta = (canvas.GetComponent<RectTransform>()).sizeDelta;

		// Calculations to position the canvas element
		Vector3 centerBasedViewportPosition = viewportPosition - new Vector3(0.5f, 0.5f, 0f);
		// The result is measured from the canvas centre. Viewport (0.75, 0.5) on a 1920x1080
		// canvas gives (480, 0). sizeDelta converts with z = 0, so depth is dropped.
		Vector3 scaledViewportPosition = Vector3.Scale(centerBasedViewportPosition, sizeDelta);
		return scaledViewportPosition;
	}
}
