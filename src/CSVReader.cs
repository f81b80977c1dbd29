using System.Collections.Generic;

/// <summary>
/// Splits a comma separated table into a grid indexed [column, row]; row 0 is the header row.
/// </summary>
public class CSVReader {

	public string[,] SplitCsvGrid(string text) {
		List<string[]> rows = new List<string[]>();
		int width = 0;
		foreach (string line in text.Split('\n')) {
			string row = line.TrimEnd('\r');
			// Blank lines are left out.
			if (row.Trim().Length == 0) {
				continue;
			}
			string[] cells = row.Split(',');
			rows.Add(cells);
			width = System.Math.Max(width, cells.Length);
		}
		string[,] grid = new string[width, rows.Count];
		for (int y = 0; y < rows.Count; y++) {
			for (int x = 0; x < rows[y].Length; x++) {
				grid[x, y] = rows[y][x];
			}
		}
		return grid;
	}
}
