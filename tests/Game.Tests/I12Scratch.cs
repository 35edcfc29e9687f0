using System;
using Xunit;
using Xunit.Abstractions;
public class I12Scratch
{
    private readonly ITestOutputHelper o;
    public I12Scratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Dbg()
    {
        Play.Start();
        o.WriteLine(Play.Do("show"));
        o.WriteLine(Play.Do("click TutorialView/BottomPanel/Button"));
        int island = Array.FindIndex(Mode1Control.Layers[1].m_CheckPoints, p => p.type == 0);
        o.WriteLine("island " + island);
        o.WriteLine(Play.Do("click MapView/Viewport/Content/1_" + island + "/Image"));
        o.WriteLine(Play.Do("click MapView/BodyPanel/ConfirmButton"));
        o.WriteLine(Play.Do("wait 3"));
        o.WriteLine(Play.Do("show"));
        o.WriteLine(Play.Do("click TutorialView/BottomPanel/Button"));
        o.WriteLine(Play.Do("show"));
        o.WriteLine(Play.Do("click TutorialView/BottomPanel/Button"));
        o.WriteLine(Play.Do("wait 3"));
        o.WriteLine(Play.Do("show"));
        o.WriteLine("enemies " + BattleControl.Instance._battleEnemyViews.Count);
    }
}
