using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from the example's scene 0 on a new save in a temporary folder, and plays it
/// in game time. The game's console output is kept, and an exception in it fails the test.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float Step = 1f / 30f;
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "idle-mining-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        Directory.CreateDirectory(saveDir);
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", saveDir);
        Console.SetOut(log);
        Start();
    }

    protected static GameController Game { get { return GameController.Instance; } }

    /// <summary>Loads scene 0 as the player's start does, and runs until the main scene is up.</summary>
    protected void Start(bool online = true)
    {
        Begin(online);
        Run(3);
    }

    /// <summary>
    /// Loads scene 0 without running a frame. Each start is a new process: the game's statics that a
    /// process begins with are set back first.
    /// </summary>
    protected void Begin(bool online = true)
    {
        Host.Reset();
        PlatformUtils.started = false;
        typeof(Facade).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(PopupService).GetField("popupState", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PopupService.PopupState.Hiding);
        Host.InternetReachable = online;
        Scenes.Register();
        Host.LoadScene(0);
    }

    /// <summary>Quits (the game saves) and starts again on the same save.</summary>
    protected void Restart()
    {
        Host.Quit();
        Start();
    }

    protected void Run(double seconds)
    {
        for (double t = 0; t < seconds - 1e-6; t += Step)
            Host.Frame(Step);
    }

    protected void Click(string path)
    {
        Assert.True(Host.Click(path), "nothing to click at " + path);
        Run(Step);
    }

    protected static string Text(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go.GetComponent<UnityEngine.UI.Text>().text;
    }

    protected static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    /// <summary>Closes the tutorial's Welcome alert that a new save opens.</summary>
    protected void CloseWelcome()
    {
        Click("RootView/Popups/AlertPopup(Clone)/okayButton");
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(console);
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
        Assert.DoesNotContain("Exception", log.ToString());
    }
}
