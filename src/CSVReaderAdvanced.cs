using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Base of data assets filled from a CSV file. The file is parsed into a grid indexed
/// [column, row] (input[2, 5] is the third cell of the sixth record), which ProcessValues hands to
/// the subclass. Cells follow the usual CSV rules: comma separated, double quotes around a cell
/// that holds commas, quotes or line breaks, "" for a quote inside one. A row shorter than the
/// longest gets empty cells.
/// </summary>
public abstract class CSVReaderAdvanced : ScriptableObject
{
    [Header("CSV")]
    [Tooltip("Path of the CSV file, relative to the project folder (e.g. Assets/Data/CSV/Example.csv).")]
    [SerializeField] private string csvFilePath;
    [Tooltip("The first row holds the column names and is not passed to ProcessValues.")]
    [SerializeField] private bool hasHeaderRow = true;

    /// <summary>
    /// Reads the file and refills the asset from it; run from the asset's inspector button.
    /// </summary>
    protected void ProcessFile_Editor()
    {
        ProcessValues(ParseCSV(File.ReadAllText(csvFilePath)));
    }

    /// <summary>
    /// Subclasses fill their values from the grid, calling this first.
    /// </summary>
    protected virtual void ProcessValues(string[,] input)
    {
        Debug.Log($"{name}: {input.GetLength(1)} rows of {input.GetLength(0)} columns read from {csvFilePath}");
    }

    private string[,] ParseCSV(string csvText)
    {
        List<List<string>> rows = SplitRows(csvText);

        if (hasHeaderRow && rows.Count > 0)
        {
            rows.RemoveAt(0);
        }

        int columns = 0;
        for (int i = 0; i < rows.Count; i++)
        {
            columns = Mathf.Max(columns, rows[i].Count);
        }

        string[,] grid = new string[columns, rows.Count];
        for (int y = 0; y < rows.Count; y++)
        {
            for (int x = 0; x < columns; x++)
            {
                grid[x, y] = x < rows[y].Count ? rows[y][x] : string.Empty;
            }
        }

        return grid;
    }

    /// <summary>
    /// Lines with no text at all (such as the one after a final line break) are not rows.
    /// </summary>
    private static List<List<string>> SplitRows(string csvText)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder cell = new StringBuilder();
        bool quoted = false;
        bool rowHasText = false;

        for (int i = 0; i < csvText.Length; i++)
        {
            char c = csvText[i];

            if (quoted)
            {
                if (c == '"')
                {
                    if (i + 1 < csvText.Length && csvText[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else
                {
                    cell.Append(c);
                }
                continue;
            }

            switch (c)
            {
                case '"':
                    quoted = true;
                    rowHasText = true;
                    break;
                case ',':
                    row.Add(cell.ToString());
                    cell.Clear();
                    rowHasText = true;
                    break;
                case '\r':
                    break;
                case '\n':
                    EndRow(rows, ref row, cell, rowHasText);
                    rowHasText = false;
                    break;
                default:
                    cell.Append(c);
                    rowHasText = true;
                    break;
            }
        }

        EndRow(rows, ref row, cell, rowHasText);

        return rows;
    }

    private static void EndRow(List<List<string>> rows, ref List<string> row, StringBuilder cell, bool rowHasText)
    {
        if (rowHasText)
        {
            row.Add(cell.ToString());
            rows.Add(row);
        }

        row = new List<string>();
        cell.Clear();
    }
}
