using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Starts the game at Main (or the scene named on the command line) and plays the commands typed on
/// standard input (see README). Prefs are kept in a file so coins and prizes survive a restart.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string prefs = Environment.GetEnvironmentVariable("GAME_PREFS_FILE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".capsule-toy", "prefs.txt");
        PlayerPrefs.UseFile(prefs);
        Player.Start(args.Length > 0 ? args[0] : "Main");
        string line;
        while ((line = Console.ReadLine()) != null)
            if (!Player.Command(line)) Host.Report("unknown command: " + line);
    }
}
