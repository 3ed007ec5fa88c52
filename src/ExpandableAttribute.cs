using UnityEngine;

/// <summary>
/// Shows the field without having to expand it.
/// </summary>
public class ExpandableAttribute : PropertyAttribute
{
}
