using Xunit;

public class MapTests
{
    [Fact]
    public void Dev()
    {
        string folder = Play.Start();
        Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
        Global.InAdventure = false;
        Utils_GameSave.Instance.QuickSave(false);
        System.IO.File.WriteAllText("/tmp/i11-dev/folder", folder);
    }
}
