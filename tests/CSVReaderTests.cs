/*
 * Checks that the CSV splitter returns a grid indexed by column and then row, with the header line
 * as row zero.
 */
using Xunit;

public class CSVReaderTests
{
	[Fact]
	public void GridIsIndexedByColumnThenRowWithHeaderRowFirst()
	{
		// The blank line and the final newline add no rows, and both line endings split alike, so
		// three rows remain.
		string[,] grid = new CSVReader().SplitCsvGrid("Name,Power\r\nAurelia,180\r\n\r\nBorealis,140\n");
		Assert.Equal(2, grid.GetLength(0));
		Assert.Equal(3, grid.GetLength(1));
		Assert.Equal("Name", grid[0, 0]);
		Assert.Equal("180", grid[1, 1]);
		Assert.Equal("Borealis", grid[0, 2]);
		Assert.Equal("140", grid[1, 2]);
	}
}
