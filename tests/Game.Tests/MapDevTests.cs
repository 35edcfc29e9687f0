using System.Linq;
using Xunit;
using UnityEngine;

public class MapDevTests
{
    static int n;
    static string Go(bool upgrade = false)
    {
        var dst = "/tmp/i11-home-copy-" + (n++);
        if (System.IO.Directory.Exists(dst)) System.IO.Directory.Delete(dst, true);
        System.IO.Directory.CreateDirectory(dst);
        foreach (var f in System.IO.Directory.GetFiles("/tmp/i11-home")) System.IO.File.Copy(f, dst + "/" + System.IO.Path.GetFileName(f));
        Global.Inbattle = false; Play.Start(dst);
        if (upgrade) Global.UnlockDatas.SetData("Shop_1102", 1);
        Play.Do("click ModeView/BodyPanel/Mode1");
        Play.Do("click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement1");
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        return Play.Do("wait 5");
    }
    static string To(int type)
    {
        var layers = Mode1Control.Layers;
        var cp = layers.Skip(1).SelectMany(l => l.m_CheckPoints).First(c => c.type == type);
        var pre = layers[cp.pointlayer - 1].m_CheckPoints.First(p => p.connectPointIndexs.Contains(cp.pointIndex));
        Mode1Control.currentPoint = pre;
        ViewBase<MapView>.Instance.Refresh();
        return Play.Do("click MapView/Viewport/Content/" + cp.pointlayer + "_" + cp.pointIndex + "/Image")
            + Play.Do("click MapView/BodyPanel/ConfirmButton") + Play.Do("wait 3");
    }
    static string Y() { return " y=" + ViewBase<MapView>.Instance.transform.Find("Viewport/Content").GetComponent<RectTransform>().anchoredPosition.y + "\n"; }

    [Fact]
    public void Dev()
    {
        var o = "";
        Application.logMessageReceived += (c, st, t) => { if (c.Contains("key:0")) System.IO.File.AppendAllText("/tmp/i11-dev/key0.txt", System.Environment.StackTrace + "\n----\n"); };
        try {
        o += "== scroll\n" + Go() + Y();
        o += Play.Do("click MapView/Viewport/HuntIcon(Clone)") + Y();
        o += Play.Do("show").Split('\n').Where(l => l.Contains("Icon")).Aggregate("", (a, b) => a + b + "\n");
        o += Play.Do("click MapView/Viewport/HeroIcon") + Y();
        o += "== escape\n" + Play.Do("key escape") + Play.Do("show").Split('\n').Where(l => l.StartsWith("Message")).Aggregate("", (a, b) => a + b + "\n");
        o += "== check map\n" + Go() + To(1);
        o += Play.Do("click TavernView/BodyPanel/CheckMapButton") + Play.Do("show").Split('\n').Where(l => l.Contains("BodyPanel")).Aggregate("", (a, b) => a + b + "\n");
        o += Play.Do("click MapView/BodyPanel/BackButton") + Play.Do("show").Split('\n').Where(l => l.Contains("View/") && !l.Contains("HeroState")).Aggregate("", (a, b) => a + b + "\n");
        o += "== leave\n" + Play.Do("click TavernView/BodyPanel/Leave") + Play.Do("show");
        o += "== sink\n" + Go();
        Mode1Control.ActionPoint = 0; Global.AdventureData.SetData("Sink_Probability", 125);
        o += To(0) + Play.Do("wait 4") + Play.Do("show");
        o += "== start reward\n" + Go(true) + Play.Do("click RewardView/BodyPanel/Horizontal/Card(Clone)") + Play.Do("show") + "-- submit\n";
        o += Play.Do("click RewardView/BodyPanel/Horizontal/Card(Clone)/Button") + Play.Do("wait 2") + Play.Do("show");
        } catch (System.Exception e) { o += "EXC " + e + "\n"; }
        System.IO.File.WriteAllText("/tmp/i11-dev/out.txt", o);
    }
}
