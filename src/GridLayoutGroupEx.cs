using UnityEngine.UI;

/// <summary>
/// The grid of the statistics panels. The panel sets its constraintCount from the number of
/// entries; everything else is the plain grid layout.
/// </summary>
public class GridLayoutGroupEx : GridLayoutGroup
{
}
