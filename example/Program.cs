using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Unity's part: loads scene 0, runs frames in real time, and delivers the commands that a
/// background reader takes from standard input (one a line) between frames. End of input quits.
/// </summary>
public static class Program
{
    const float FrameTime = 1f / 30f;

    static readonly BlockingCollection<string> commands = new BlockingCollection<string>();
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double nextFrameAt;
    /// <summary>Set by `pause` until `resume`: the app is in the background, so time passes without frames.</summary>
    static bool paused;

    public static int Main()
    {
        Scenes.Register();
        Host.LoadScene(0);

        // Input is read in the background; the frames and the commands run on this thread.
        var reader = new Thread(ReadInput) { IsBackground = true };
        reader.Start();
        FrameLoop();
        return 0;
    }

    static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
            commands.Add(line);
        commands.Add("quit");
    }

    static void FrameLoop()
    {
        while (true)
        {
            string line;
            // Idle frames keep the game running while no command is waiting.
            if (!commands.TryTake(out line, 0))
            {
                RunFrame();
                continue;
            }
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            Console.WriteLine("> " + line);
            try
            {
                if (!Execute(line))
                    return;
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e);
            }
        }
    }

    /// <summary>One frame of game time (none while paused), then a sleep so the game runs in real time.</summary>
    static void RunFrame()
    {
        try
        {
            if (!paused)
                Host.Frame(FrameTime);
        }
        catch (Exception e)
        {
            Console.WriteLine("error in frame: " + e);
        }
        nextFrameAt += FrameTime;
        double wait = nextFrameAt - clock.Elapsed.TotalSeconds;
        if (wait > 0)
            Thread.Sleep(TimeSpan.FromSeconds(wait));
        else if (wait < -1)
            nextFrameAt = clock.Elapsed.TotalSeconds;
    }

    /// <summary>Runs seconds of frames; while paused, only lets the seconds pass.</summary>
    static void Wait(double seconds)
    {
        if (paused)
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
        else
            for (double t = 0; t < seconds - 1e-6; t += FrameTime)
                RunFrame();
    }

    static bool Execute(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 2);
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "wait":
                Wait(double.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "click":
                if (!Host.Click(Screen.Find(arg)))
                    Console.WriteLine("nothing to click at " + arg);
                break;
            case "hold":
            {
                int cut = arg.LastIndexOf(' ');
                GameObject go = Screen.Find(arg.Substring(0, cut));
                if (go == null)
                {
                    Console.WriteLine("nothing at " + arg.Substring(0, cut));
                    break;
                }
                Host.PointerDown(go);
                Wait(double.Parse(arg.Substring(cut + 1), CultureInfo.InvariantCulture));
                Host.PointerUp(go);
                break;
            }
            case "key":
                if (arg == "escape")
                    Host.PressKey(KeyCode.Escape);
                break;
            case "pause":
                paused = true;
                Host.Pause(true);
                break;
            case "resume":
                paused = false;
                Host.Pause(false);
                break;
            case "show":
                Console.Write(Screen.Show(arg));
                break;
            case "ad":
                Advertisement.NextResult = arg == "skip" ? ShowResult.Skipped : ShowResult.Failed;
                break;
            case "offline":
                Host.InternetReachable = false;
                break;
            case "online":
                Host.InternetReachable = true;
                break;
            case "type":
            {
                int cut = arg.IndexOf(' ');
                // A typed field is a Text that the popup reads (the coupon).
                GameObject.Find(arg.Substring(0, cut)).GetComponent<UnityEngine.UI.Text>().text = arg.Substring(cut + 1);
                break;
            }
            case "quit":
                Host.Quit();
                return false;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        return true;
    }
}
