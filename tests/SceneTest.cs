using System;
using System.IO;
using System.Linq;
using ColoringLuna.Event;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the program as a new process would: fresh static state, a data folder of its own, the scene
/// built by the host with Awake and Start run.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "scene-" + Guid.NewGuid().ToString("N"), "data");

    protected SceneTest()
    {
        Directory.CreateDirectory(data);
        Application.persistentDataPath = data;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        PlayGamesPlatform.SignInFails = false;
        Relaunch();
    }

    protected void Relaunch()
    {
        AppContext.thumbnails = AppContext.coloringThumbnails = AppContext.customThumbnails = null;
        AppContext.gameMode = GameModeEvent.Mode.Coloring;
        AppContext.isSandbox = false;
        AppContext.currentScene = "";
        AppContext.selectedCustomPaletteButton = null;
        Program.BuildScene();
    }

    public void Dispose()
    {
        Directory.Delete(Path.GetDirectoryName(data), true);
    }

    /// <summary>
    /// Runs the host's commands and returns what they printed.
    /// </summary>
    internal static string Run(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var line in lines) Program.Execute(line);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>
    /// The launch screen through to the select view with the stage carousel.
    /// </summary>
    protected static string Launch()
    {
        return Run("wait 7.5", "click btn_start", "wait 1");
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    protected static Vector3 Position(string name)
    {
        return GameObject.Find(name).transform.position;
    }

    protected static Image[] Cards()
    {
        return GameObject.Find("StageContent").GetComponentsInChildren<Image>();
    }

    protected GameDataType.GameData Saved()
    {
        return GameDataType.GameData.FromJson(File.ReadAllText(Path.Combine(data, "GameData.json")));
    }

    protected static string Text(string name)
    {
        return Get<InputField>(name)?.text ?? Get<Text>(name).text;
    }
}
