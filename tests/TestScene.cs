// Starts each test on a clean engine, fresh settings and a new persistent-data folder, then builds
// the player's scene.
using System;
using System.IO;
using UnityEngine;

public static class TestScene
{
    /// <summary>The commands from the terms to a new story's edit screen on the second background.</summary>
    public static readonly string[] EditScreen = { "tap AcceptTermsButton", "wait 1", "tap NewStoryButton", "wait 2",
        "tap BackgroundButton(Clone)#2", "tap AcceptBackgroundButton", "wait 3" };

    /// <summary>A new, empty persistent-data folder with the default phone settings.</summary>
    public static string FreshPhone()
    {
        Host.Reset();
        Settings.Reset();
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Settings.PersistentDataPath = folder;
        return folder;
    }

    /// <summary>Fresh phone, then the scene started as the player starts it.</summary>
    public static GameScene Start(Action setup = null)
    {
        FreshPhone();
        setup?.Invoke();
        return GameScene.Start();
    }

    /// <summary>Runs player commands, each followed by a frame as the player does; returns what they printed.
    /// Fails when the game threw meanwhile (the engine logs and swallows it).</summary>
    public static string Do(params string[] lines)
    {
        var output = new StringWriter();
        var commands = new Commands(output);
        foreach (var line in lines)
        {
            commands.Run(line);
            Host.Step();
        }
        Xunit.Assert.Empty(Host.Exceptions);
        return output.ToString();
    }

    /// <summary>Runs player commands and returns what the game logged meanwhile.</summary>
    public static string Logged(params string[] lines)
    {
        var stdout = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Do(lines); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }

    /// <summary>The screen point of a stage point moved by (dx, dy), as the player's pointer commands take it.</summary>
    public static string At(Vector3 world, float dx = 0, float dy = 0)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world + new Vector3(dx, dy));
        return FormattableString.Invariant($"{p.x} {p.y}");
    }

    /// <summary>The samples of a mono WAV file.</summary>
    public static float[] Samples(string wav)
    {
        var clip = AudioClip.FromWav(File.ReadAllBytes(wav), "wav");
        var data = new float[clip.samples];
        clip.GetData(data, 0);
        return data;
    }

    /// <summary>A later launch on the same phone: the scene is torn down and built again.</summary>
    public static GameScene Relaunch() { Host.Reset(); return GameScene.Start(); }
}
