/*
 * Pairs an override type with a screen position; the positioner looks these up by type in place of
 * its anchor transforms.
 */
using UnityEngine;
namespace Astrea { 
public class PositionOverride
{
	public PositionOverrideType positionOverrideType;
	public Vector3 positionOverridePosition;

	public PositionOverride(PositionOverrideType positionOverrideType, Vector3 positionOverridePosition)
	{
		this.positionOverrideType = positionOverrideType;
		this.positionOverridePosition = positionOverridePosition;
	}
}
}
