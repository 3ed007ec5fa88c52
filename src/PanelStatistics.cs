/*
 * Shows one statistics group as a title plus a grid of pooled StatisticsInfo rows, one row per
 * entry in the CharacterStatistics. Initialize loads each StatisticsData for the character's name,
 * or an empty name when there is no character. It hands a copy of the data to its row and sizes
 * the grid. Reload rewrites the title and refreshes each row.
 */
using Astrea;
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PanelStatistics : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private StatisticsInfo statisticsInfoPrefab;
    [SerializeField] private Transform content;
    [SerializeField] private GridLayoutGroupEx gridLsyoutEx;
    
    private CharacterStatistics characterStatistics;

    private StatisticsInfo[] infos;


    public void Initialize(CharacterStatistics characterStatistics)
    {
        this.characterStatistics = characterStatistics;
        
        // On a first Initialize, infos is still null, so this call returns at once; the title is
        // first written by a later Reload.
        Reload();

        infos = new StatisticsInfo[characterStatistics.GetAllStatistics().Length];

        for (int i = 0; i < characterStatistics.GetAllStatistics().Length; i++)
        {
            StatisticsData statisticsData = characterStatistics.GetAllStatistics()[i];
            StatisticsInfo panelStatisticsInfo = ReferenceSingleton<PoolHandler>.Instance.GetObject(statisticsInfoPrefab.name, content).GetComponent<StatisticsInfo>();

            if (characterStatistics.HasCharacter)
            {
                // The data is loaded with the character's name; a panel without a character passes
                // an empty name instead.
                statisticsData.LoadStatisticsData(characterStatistics.GetCharacter().CharacterName);
            }
            else
            {
                statisticsData.LoadStatisticsData("");
            }

            // Instantiate hands the row its own copy of the loaded ScriptableObject rather than
            // the shared asset.
            panelStatisticsInfo.Initialize(Instantiate(statisticsData));

            infos[i] = panelStatisticsInfo;
        }

        // The constraint count is half the entry count, rounded up; for example, 7 entries give 3
        // + 1 = 4.
        gridLsyoutEx.constraintCount = characterStatistics.GetAllStatistics().Length / 2;
        gridLsyoutEx.constraintCount += characterStatistics.GetAllStatistics().Length % 2;
    }

    public void Reload()
    {
        if (infos == null)
        {
            return;
        }

        if (!characterStatistics.HasCharacter)
        {
            title.text = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("OverallStats");;
        }
        else
        {
            bool orionLocked = false;

            // An Orion-flagged character whose progression is not unlocked gets a placeholder
            // title instead of its name.
            if (characterStatistics.Orion)
	        {
		        if (!characterStatistics.GetCharacter().CharacterProgression.CharacterUnlocked)
		        {
			        title.text = "??????";
			        orionLocked = true;
		        }
	        }

	        if (!orionLocked)
	        {
		        (int lv, int xt, int xn) = characterStatistics.GetLvStatistics();
		        title.text = characterStatistics.GetCharacter().LocalizedCharacterName;
	        }
        }

        for (int i = 0; i < infos.Length; i++)
        {
            infos[i].Reload();
        }
    }

    public void Clear()
    {
        // Returns every row to the pool; the loop ends only if StoreObject removes the child from
        // content.
        while (content.childCount > 0)
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(content.GetChild(0).gameObject);
        }
    }
}
