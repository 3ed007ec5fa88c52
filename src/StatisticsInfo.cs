/*
 * One statistics row showing a name and a colored value taken from a StatisticsData; Reload
 * redraws it.
 */
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsInfo : MonoBehaviour
{
	[SerializeField] private TextMeshProUGUI nameTMP;
	[SerializeField] private TextMeshProUGUI valueTMP;
	[SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;

	private StatisticsData statisticsData;

	private float spacingDefault;

	private void Awake()
	{
		// Keeps the inspector spacing so Populate can restore it after setting it to 0 for
		// languages where IsIgnoreSpacingOnSomeUI is true.
		spacingDefault = horizontalLayoutGroup.spacing;
	}

	public void Initialize(StatisticsData statisticsData)
	{
		this.statisticsData = statisticsData;
		Populate();
	}

	private void Populate()
	{
		nameTMP.text = statisticsData.GetCustomName();
		valueTMP.text = statisticsData.GetValue();
		
		valueTMP.color = statisticsData.GetColor();
		
		horizontalLayoutGroup.spacing = LanguagesIndexes.IsIgnoreSpacingOnSomeUI() ? 0 : spacingDefault;
	}

	public void Reload()
	{
		Populate();
	}
}
