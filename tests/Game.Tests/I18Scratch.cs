using Xunit;
public class I18Scratch
{
    [Fact]
    public void MakeHome()
    {
        foreach (var f in new[] { System.Environment.GetEnvironmentVariable("I18_DIR") })
        {
            System.IO.Directory.CreateDirectory(f);
            Play.Start(f);
            Global.InAdventure = false;
            Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
            Global.SingleDatas.SetData("Gold", f.EndsWith("A") ? 111 : 222);
            Utils_GameSave.Instance.QuickSave();
        }
    }
}
