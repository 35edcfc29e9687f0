// The program's start: it builds what the game's scene holds (Canvas, camera, EventSystem, the SDKHelper
// object, GameManager) and runs the engine stand-in's text player on standard input and output.
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Builds the scene's root objects; GameManager's Awake starts the game.</summary>
    public static void Build()
    {
        // The log server the code names is pointed at this machine.
        Global.LogIP = Environment.GetEnvironmentVariable("GAME_LOG_URL") ?? "http://127.0.0.1:9/app_fake_all";
        Android.UnityPlayer.Install();

        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
        var canvasScale = canvas.AddComponent<CanvasScale>();

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var cameraScale = camera.AddComponent<CameraScale>();

        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("SDKHelper", typeof(SDKHelper));

        // Fields are set before Awake, as a scene sets them.
        var manager = new GameObject("GameManager");
        manager.SetActive(false);
        GameManager gameManager = manager.AddComponent<GameManager>();
        gameManager.CameraScale = cameraScale;
        gameManager.CanvasScale = canvasScale;
        manager.SetActive(true);
    }
}

public static class Program
{
    public static void Main()
    {
        SceneManager.SceneBuilder = name => Scene.Build();
        Scene.Build();
        TextPlayer.Run(Console.In, Console.Out);
    }
}
