// Starts each test on a clean engine, fresh settings and a new persistent-data folder, then builds
// the player's scene.
using System;
using System.IO;
using UnityEngine;

public static class TestScene
{
    /// <summary>A new, empty persistent-data folder with the default phone settings.</summary>
    public static string FreshPhone()
    {
        Host.Reset();
        Time.timeScale = 1;
        string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Settings.PersistentDataPath = folder;
        Settings.WebAddress = null;
        Settings.MicrophoneWav = null;
        Settings.MicrophonePermission = true;
        Settings.OperatingSystem = "Android OS 8.0.0 / API-26 (OPR6.170623.013/4283548)";
        Settings.SystemLanguage = SystemLanguage.English;
        Settings.SystemMemorySize = 2048;
        Settings.ExternalStorage = null;
        Settings.FreeStorageMB = null;
        Settings.PickedVideo = null;
        Settings.DeviceModel = "Google Pixel";
        return folder;
    }

    /// <summary>Fresh phone, then the scene started as the player starts it.</summary>
    public static GameScene Start(Action setup = null)
    {
        FreshPhone();
        setup?.Invoke();
        return GameScene.Start();
    }

    /// <summary>Runs player commands, each followed by a frame as the player does; returns what they printed.</summary>
    public static string Do(params string[] lines)
    {
        var output = new StringWriter();
        var commands = new Commands(output);
        foreach (var line in lines)
        {
            commands.Run(line);
            Host.Step();
        }
        return output.ToString();
    }

    /// <summary>A later launch on the same phone: the scene is torn down and built again.</summary>
    public static GameScene Relaunch()
    {
        string folder = Settings.PersistentDataPath;
        Host.Reset();
        Settings.PersistentDataPath = folder;
        return GameScene.Start();
    }
}
