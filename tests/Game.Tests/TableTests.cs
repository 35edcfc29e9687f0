/*
 * For each .txt table it finds the type named after the file plus "Dictionary" and checks that its
 * GetParamAll returns one entry per non-blank line.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

public class TableTests
{
    [Fact]
    public void EveryShippedTableLoadsThroughItsDictionaryWithNoRowDropped()
    {
        Play.Start();
        string folder = Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "Table");
        foreach (string file in Directory.GetFiles(folder, "*.txt"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Type dictionary = typeof(GameManager).Assembly.GetType(name + "Dictionary");
            if (dictionary == null) continue; // SpriteDirectory is a map, not a row table
            // Blank lines, such as the empty piece after a trailing CRLF, are not counted as rows.
            int rows = File.ReadAllText(file).Split("\r\n").Count(l => l.Trim().Length > 0);
            // GetParamAll is static, so it is invoked with no target and no arguments.
            var all = (Array)dictionary.GetMethod("GetParamAll").Invoke(null, null);
            Assert.True(rows == all.Length, name + ": " + all.Length + " of " + rows + " rows loaded");
        }
    }
}
