/*
 * Loads CSV data into a ScriptableObject array of GenericValues and finds entries by name.
 * ProcessValues runs after the base reader and builds one GenericValues for each index along the
 * grid's second dimension. Each entry reads its name, silver range, loot drops and drop rates from
 * fixed CSVDropSystem rows. Loot drops and rates are paired by position into ItemRate entries.
 */
using System;
using Astrea;
using UnityEngine;

[CreateAssetMenu(menuName = "Data/CSV/Example", fileName = "Example")]
public class ExampleCSV : CSVReaderAdvanced
{
    [Header("Example Values")]
    [SerializeField] GenericValues[] values;
    public GenericValues[] Values => this.values;

    /// <summary>
    /// Case-insensitive linear search that returns the first match, or null. Stored names have
    /// their spaces removed, so a query such as "Goblin King" never matches "goblinking".
    /// </summary>
    public GenericValues GetDropSystemValues(string unitName)
    {
        unitName = unitName.ToLower();
        GenericValues result = null;
        for (int i = 0; i < values.Length; i++)
        {
            if (unitName == values[i].name.ToLower())
            {
                result = values[i];
                break;
            }
        }
        return result;
    }

    protected override void ProcessValues(string[,] input)
    {
        base.ProcessValues(input);

        // The grid's second dimension indexes entries and its first indexes fields.
        this.values = new GenericValues[input.GetLength(1)];

        for (int i = 0; i < values.Length; i++)
        {
            values[i] = new GenericValues(input, i);
        }
    }
}

[Serializable]
public class GenericValues
{
    [HideInInspector] public string name;
    public int[] silverYieldMinMax;
    public ItemRate[] itemsRate;

    // View
    string[] lootDrop;
    float[] dropRate;


    public GenericValues(string[,] input, int index)
    {
        name = input[(int)CSVDropSystem.Name, index].Replace(" ", "");

        // A cell such as "10;50" gives [10, 50].
        CSVUtility.TryParseMultipleValuesCell(input[(int)CSVDropSystem.Silver, index], out silverYieldMinMax, true);
        CSVUtility.TryParseMultipleValuesCell(input[(int)CSVDropSystem.LootDrop, index], out lootDrop, true);
        CSVUtility.TryParseMultipleValuesCell(input[(int)CSVDropSystem.DropRate, index], out dropRate, true);

        // If the DropRate cell has fewer parts than LootDrop, the indexing below throws.
        itemsRate = new ItemRate[lootDrop.Length];
        for (int i = 0; i < lootDrop.Length; i++)
        {
            itemsRate[i] = new ItemRate(lootDrop[i], dropRate[i]);
        }
    }

}

[Serializable]
public class ItemRate
{
    [HideInInspector] public string lootDrop; // required for parsing the Item to its corresponding ItemSO
    public float dropRate;

    public ItemRate(string lootDrop, float dropRate)
    {
        this.lootDrop = lootDrop;
        this.dropRate = dropRate;
    }
}
