/*
 * Checks that CsvReader.SplitCsvGrid indexes the grid as [column, row] on text that mixes CRLF and
 * LF line ends, doubled quotes, a quoted comma and a short row. The assembly attribute makes xunit
 * run every test class one at a time.
 */
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataFormatTests
{
    [Fact]
    public void CsvGridIsColumnByRowWithQuotesUnescapedAndMissingCellsNull()
    {
        string[,] grid = CsvReader.SplitCsvGrid("Name,Value\r\n\"\"Big\"\" Ride,3\nShort\n\"Paris, Roubaix\",\"\",5");

        Assert.Equal("Name", grid[0, 0]);
        Assert.Equal("\"Big\" Ride", grid[0, 1]);
        Assert.Equal("3", grid[1, 1]);
        Assert.Equal("Short", grid[0, 2]);
        Assert.Null(grid[1, 2]);
        Assert.Equal(new[] { "Paris, Roubaix", "", "5" }, new[] { grid[0, 3], grid[1, 3], grid[2, 3] });
        Assert.Equal(4, grid.GetUpperBound(1));
    }
}
