/*
 * Checks that ReadTable.AppendJson writes int, float and other cells bare, quotes strings, and
 * drops a cell reading null.
 */
using Xunit;

public class ReadTableTests
{
    [Fact]
    public void TabRowBecomesJsonWithTypedCellsAndSkipsNullCells()
    {
        string json = ReadTable.AppendJson(
            new[] { "int", "string", "float", "other", "string" },
            new[] { "ID", "Name", "Rate", "Values", "Note" },
            new[] { "7", "Ship", "1.5", "[1,2]", "null" });
        Assert.Equal("{\"ID\":7,\"Name\":\"Ship\",\"Rate\":1.5,\"Values\":[1,2]}", json);
    }
}
