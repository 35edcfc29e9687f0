using System;
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests
{
    /// <summary>The map, the top bar and the deck (the deck browser's card names, sorted) as the player sees them.</summary>
    private static string RunOnScreen()
    {
        string map = Play.Do("show");
        Play.Do("click HeroStateView/Bottom/Cards");
        var deck = Play.Do("show").Split('\n').Where(l => l.StartsWith("CardBrowseView/") && l.Contains("/NameText ")).Select(l => l.Substring(l.IndexOf(' '))).OrderBy(n => n);
        Play.Do("click CardBrowseView/BodyPanel/CloseButton");
        return string.Join("\n", map.Split('\n').Where(l => l.StartsWith("MapView/") || l.StartsWith("HeroStateView/")).Concat(deck));
    }

    [Fact]
    public void RunLeftOnTheMapResumesAtNextStart()
    {
        string folder = Play.Start();              // a new player is put into the tutorial run, on its map
        AdventureData.Coins.ChangeValue(-13);      // coins spent on the way, then saved as the map does on opening
        Utils_GameSave.Instance.QuickSave();
        string left = RunOnScreen();
        Play.Start(folder);                        // the program ended; the next start
        Assert.Contains("HeroStateView/Top/CoinsNum \"37\"", RunOnScreen());
        Assert.Equal(left, RunOnScreen());
    }

    /// <summary>With cloud save on, a save uploaded from one data folder is listed in another's save history and loaded there.</summary>
    [Fact]
    public void CloudSaveFromOneFolderLoadsInAnother()
    {
        const string items = "SaveHistoryView/BodyPanel/ScrollView/Viewport/Content/SaveHistoryItem(Clone)";
        Environment.SetEnvironmentVariable("CLOUD_SAVE_DIR", Path.Combine(Path.GetTempPath(), "game-cloud-" + Guid.NewGuid().ToString("N")));
        try
        {
            foreach (int gold in new[] { 111, 222 })
            {
                string folder = Play.Start();
                Global.InAdventure = false;
                Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
                Global.SingleDatas.SetData("Gold", gold);
                Utils_GameSave.Instance.QuickSave();
                Play.Start(folder);                            // at home: cloud save is turned on and synced
                Global.deviceInfo = "device " + gold;          // each folder plays the part of its own device
                Play.Do("click MessageView_Confirm/Button");
                Play.Do("wait 10");
                if (gold == 222) break;
                Play.Do("click PlayerStateView/Top/SetButton");     // Save history: continue with the local save, which uploads it
                Play.Do("click SetView/BodyPanel/Panel/Button_AboutUs");
                Play.Do("click " + items);
                Play.Do("click " + items + "/ConfirmButton");
            }
            Play.Do("click MessageView_AskSyncSave/Button");        // the cloud holds another save: choose one
            Assert.Contains(items + "#2/Text_Title \"Cloud save\"", Play.Do("show"));
            Play.Do("click " + items + "#2");
            Play.Do("click " + items + "#2/ConfirmButton");
            Play.Do("click MessageView_Warning/WarningView/Button_Right");
            Play.Do("wait 10");
            Assert.Contains("PlayerStateView/Top/GoldIcon/GoldNum \"111\"", Play.Do("show"));
        }
        finally { Environment.SetEnvironmentVariable("CLOUD_SAVE_DIR", null); }
    }

    /// <summary>A main save that no longer decrypts gives way to the backup save beside it.</summary>
    [Fact]
    public void UnreadableSaveFallsBackToTheBackup()
    {
        string folder = Play.StartAtHome(345, 0);
        File.Copy(Path.Combine(folder, "save1.sav"), Path.Combine(folder, Global.BackupSaveFileName));
        File.WriteAllText(Path.Combine(folder, "save1.sav"), "not a saveDrareFen");
        Play.Start(folder);
        Assert.Contains("PlayerStateView/Top/GoldIcon/GoldNum \"345\"", Play.Do("show"));
    }
}
