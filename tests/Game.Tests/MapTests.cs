using Xunit;

public class MapTests
{
    [Fact]
    public void Dev()
    {
        foreach (var (name, gold, repute) in new[] { ("home", 0, 0), ("rich", 500, 150), ("poor", 100, 150) })
        {
            string folder = Play.Start();
            Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
            Global.Gold = gold; Global.Repute = repute;
            Global.InAdventure = false;
            Utils_GameSave.Instance.QuickSave(false);
            var dst = "/tmp/i11-" + name;
            if (System.IO.Directory.Exists(dst)) System.IO.Directory.Delete(dst, true);
            System.IO.Directory.CreateDirectory(dst);
            foreach (var f in System.IO.Directory.GetFiles(folder)) System.IO.File.Copy(f, dst + "/" + System.IO.Path.GetFileName(f));
        }
    }
}
