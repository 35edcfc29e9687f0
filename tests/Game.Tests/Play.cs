using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start program does, on a data folder of its own.</summary>
public static class Play
{
    /// <summary>A fresh start on a new (or the given) data folder; runs the splash until it settles.</summary>
    public static string Start(string dataFolder = null, float seconds = 8f)
    {
        dataFolder ??= Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataFolder);
        Engine.Reset();
        // Statics a new launch starts without: outside a battle, no unlock announcement queued.
        Global.Inbattle = false;
        ((System.Collections.IList)typeof(AchievementUnlockView).GetField("unlockImages", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).Clear();
        PlayerPrefs.Reload();
        Scene.Build();
        Engine.Run(seconds);
        return dataFolder;
    }

    /// <summary>Plays into the tutorial, ends it as the end of the trip does (flag, gold, repute, QuickSave), then starts again at home.</summary>
    public static string StartAtHome(int gold, int repute)
    {
        string folder = Start();
        Global.InAdventure = false;
        Global.SingleDatas.SetData("Tutorial_AllFinish", 1);
        Global.SingleDatas.SetData("Gold", gold);
        Global.SingleDatas.SetData("Repute", repute);
        Utils_GameSave.Instance.QuickSave();
        return Start(folder);
    }

    public static string Do(string command) { return TextPlayer.Execute(command); }

    /// <summary>Plays the hand, card by card, onto the first enemy and ends the turn, until the fight is over.</summary>
    public static void Fight()
    {
        for (int turn = 0; turn < 10 && Global.Inbattle; turn++)
        {
            for (int slot = 1; slot <= 5 && BattleControl.Instance._battleEnemyViews.Count > 0; slot++)
                Do("drag BattleDeckView/HandCardDeck/CardSlot" + (slot > 1 ? "#" + slot : "") + "/Card(Clone) " + BattleControl.Instance._battleEnemyViews[0].name);
            Do(Global.Inbattle ? "click BattleMainView/EndTurnButton" : "wait 1");
            Do("wait 8");
        }
    }
}
