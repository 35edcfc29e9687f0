using System;
using System.IO;
using Xunit;
using Xunit.Abstractions;
public class I16Scratch
{
    private readonly ITestOutputHelper o;
    public I16Scratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void MakeHome()
    {
        string f = Play.StartAtHome(1234, 321);
        string dst = "/tmp/i16-home";
        if (Directory.Exists(dst)) Directory.Delete(dst, true);
        Directory.CreateDirectory(dst);
        foreach (string p in Directory.GetFiles(f, "*", SearchOption.AllDirectories))
        { string t = Path.Combine(dst, Path.GetRelativePath(f, p)); Directory.CreateDirectory(Path.GetDirectoryName(t)); File.Copy(p, t); }
    }
}
