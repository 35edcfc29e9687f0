/*
 * Starts voyages from home through world select and checks the first map move, buying a locked
 * world with gold, and sinking at zero action points. Map nodes are named layer_index, so 1_0 is
 * the first island of layer 1 and 10_0 is the boss.
 */
using Xunit;

public class MapTests
{
    const string World = "WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement";

    static string StartRun()
    {
        Play.Do("click " + World + "1");
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        return Play.Do("wait 5") + Play.Do("show");
    }

    [Fact]
    public void StartARunAndMoveOneNode()
    {
        Play.StartAtHome(0, 0);
        Play.Do("click ModeView/BodyPanel/Mode1");
        Assert.Contains("MapView/Viewport/Content/10_0/Image", StartRun()); // the boss island
        int cost = Mode1Control.Layers[1].m_CheckPoints[0].actionPoint;
        Play.Do("click MapView/Viewport/Content/1_0/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        // A run starts with 100 action points, and the chosen island's cost is taken on confirm.
        Assert.Equal(100 - cost, Mode1Control.ActionPoint);
        Assert.Contains("BattleMainView/", Play.Do("wait 3") + Play.Do("show"));
    }

    [Fact]
    public void GoBuysALockedWorldOnceReputeIsMet()
    {
        Play.StartAtHome(500, 150);
        Play.Do("click ModeView/BodyPanel/Mode1");
        Play.Do("click " + World + "2");
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        // 500 gold less the world's price leaves 200, so world 2 costs 300 once repute 150 meets
        // its bar.
        Assert.Equal(200, Global.Gold);
        Assert.Contains("GoButton/Text \"Set sail\"", Play.Do("show"));
    }

    [Fact]
    public void AtZeroActionPointsAFailedRollSinksTheShip()
    {
        Play.StartAtHome(0, 0);
        Play.Do("click ModeView/BodyPanel/Mode1");
        StartRun();
        Mode1Control.ActionPoint = 0;
        Global.AdventureData.SetData("Sink_Probability", 125); // no roll of 0..124 is above it
        Play.Do("click MapView/Viewport/Content/1_0/Image");
        Play.Do("click MapView/BodyPanel/ConfirmButton");
        Assert.Contains("EndoftripView/", Play.Do("wait 4") + Play.Do("show"));
    }
}
