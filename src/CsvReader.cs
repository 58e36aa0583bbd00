using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public static class CsvReader
{
    public static void DebugOutputGrid(string[,] grid)
    {
        string textOutput = string.Empty;
        // GetUpperBound returns the last index, and the grid has one spare row and column, so the
        // loops cover just the real cells.
        for (int y = 0; y < grid.GetUpperBound(1); y++)
        {
            for (int x = 0; x < grid.GetUpperBound(0); x++)
            {
                textOutput += grid[x, y];
                textOutput += "|";
            }
            textOutput += "<>\n";
        }
        Debug.Log(textOutput);
    }

    public static string[,] SplitCsvGrid(string csvText)
    {
        // "\r\n" is listed first so a Windows line break counts as one break, not two.
        string[] lines = csvText.Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);

        // finds the max width of row
        int width = 0;
        for (int i = 0; i < lines.Length; i++)
        {
            // A comma inside a quoted cell does not split it.
            string[] row = SplitCsvLine(lines[i]);
            width = Mathf.Max(width, row.Length);

        }

        // creates new 2D string grid to output to
        string[,] outputGrid = new string[width + 1, lines.Length + 1];
        // The grid is indexed [column, row], and cells past a short row stay null. "a,b\nc" gives
        // a 3x3 grid with [1,1] null.
        for (int y = 0; y < lines.Length; y++)
        {
            string[] row = SplitCsvLine(lines[y]);
            for (int x = 0; x < row.Length; x++)
            {
                outputGrid[x, y] = row[x];

                // replaces "" with " in the output
                outputGrid[x, y] = outputGrid[x, y].Replace("\"\"", "\"");
            }
        }

        return outputGrid;
    }

    /// <summary>
    /// Splits a CSV file into a 2D string array. This supports
    /// newlines inside of a cell. 
    /// Works with complex CSV like:
    /// ,The,,"This phrase, with commas",Test,"Line 1
    /// Line 2",Line 3,"Line 1
    /// Line 2",Line3 , "Line3"",""Line4"""
    /// </summary>
    /// <param name="line">
    /// A single line or a whole CSV file
    /// </param>
    /// <returns>
    /// A string array containing every cell
    /// </returns>
    public static string[] SplitCsvLine(string line)
    {
        // The alternatives match an empty cell, a quoted cell that may hold commas, newlines and
        // "" pairs (or nothing) up to the next comma, or a plain run. Group 1 is the x capture, so
        // quoted values lose their outer quotes but keep "" pairs.
        return (from Match m in Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")*)""(?=[,\r\n]|$)|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
                select m.Groups[1].Value).ToArray();
    }
}
