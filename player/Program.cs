// The start: reads the settings, builds the scene, then runs one typed command a line, each
// followed by a frame. End of input quits.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Settings.FromEnvironment();
        if (int.TryParse(Environment.GetEnvironmentVariable("GAME_AD"), out int placement))
            SuperAwesome.SAVideoAd.SetAdAvailable(placement, true);
        GameScene.Start();
        var commands = new Commands(Console.Out);
        Console.WriteLine("ready");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!commands.Run(line))
                break;
            Host.Step();
        }
    }
}
