using System.Linq;
using Xunit;

public class MapDevTests
{
    static string Run(int type)
    {
        Play.Start("/tmp/i11-home-copy-" + type);
        Play.Do("click ModeView/BodyPanel/Mode1");
        Play.Do("click WorldSelectView/BodyPanel/Scroll View/Viewport/Content/worldElement1");
        Play.Do("click WorldSelectView/WorldInfoPanel/GoButton");
        Play.Do("wait 5");
        var layers = Mode1Control.Layers;
        var cp = layers.Skip(1).SelectMany(l => l.m_CheckPoints).First(c => c.type == type);
        var pre = layers[cp.pointlayer - 1].m_CheckPoints.First(p => p.connectPointIndexs.Contains(cp.pointIndex));
        Mode1Control.currentPoint = pre;
        ViewBase<MapView>.Instance.Refresh();
        string o = "type " + type + " at " + cp.pointlayer + "_" + cp.pointIndex + "\n";
        o += Play.Do("click MapView/Viewport/Content/" + cp.pointlayer + "_" + cp.pointIndex + "/Image");
        o += Play.Do("click MapView/BodyPanel/ConfirmButton");
        o += Play.Do("wait 3");
        o += Play.Do("show");
        return o;
    }

    [Fact]
    public void Dev()
    {
        var all = "";
        for (int t = 0; t <= 5; t++)
        {
            var dst = "/tmp/i11-home-copy-" + t;
            if (System.IO.Directory.Exists(dst)) System.IO.Directory.Delete(dst, true);
            System.IO.Directory.CreateDirectory(dst);
            foreach (var f in System.IO.Directory.GetFiles("/tmp/i11-home")) System.IO.File.Copy(f, dst + "/" + System.IO.Path.GetFileName(f));
            try { all += Run(t); } catch (System.Exception e) { all += "EXC " + e + "\n"; }
        }
        System.IO.File.WriteAllText("/tmp/i11-dev/out.txt", all);
    }
}
