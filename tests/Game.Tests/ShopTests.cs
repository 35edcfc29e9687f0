using Xunit;

public class ShopTests
{
    [Fact]
    public void Scratch()
    {
        string folder = Play.StartAtHome(1000, 100);
        var d = new System.IO.DirectoryInfo("/tmp/i9-home"); if (d.Exists) d.Delete(true);
        System.IO.Directory.CreateDirectory("/tmp/i9-home");
        foreach (var f in System.IO.Directory.GetFiles(folder)) System.IO.File.Copy(f, "/tmp/i9-home/" + System.IO.Path.GetFileName(f));
    }
}
