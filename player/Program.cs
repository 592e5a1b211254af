// The console player: starts the game at Scene_SplashScreen (or at the scene named as argument) and carries out
// one command a line from standard input (see Player.cs), printing what the game shows and plays. A mission's
// CONSTANT after the scene's name makes it, with its scene's hidden missions, the current profile's missions.
// Saved profiles (PlayerPrefs) live in the folder named by the environment variable PLAYER_PREFS_DIR,
// by default the folder "saves" in the current directory. PLAYER_VERBOSE=1 also prints animation starts and warnings;
// PLAYER_DEBUG_BUILD=1 starts it as a development build (Debug.isDebugBuild: the debug console, the debug keys).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Debug.isDebugBuild = Environment.GetEnvironmentVariable("PLAYER_DEBUG_BUILD") == "1";
        PlayerPrefs.folder = Environment.GetEnvironmentVariable("PLAYER_PREFS_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "saves");
        Player player = new Player { verbose = Environment.GetEnvironmentVariable("PLAYER_VERBOSE") == "1" };
        Profile profile = ProfilesManager.instance.GetCurrentProfile();
        if (args.Length > 1 && profile != null)
        {
            Mission mission = MissionsManager.instance.Missions[args[1]];
            List<Mission> hidden = new List<Mission>();
            foreach (Mission m in MissionsManager.instance.Missions) if (m.HiddenObjective && m.SceneName == mission.SceneName) hidden.Add(m);
            profile.SetCurrentMissions(mission, hidden);
        }
        Console.Write(player.Start(args.Length > 0 ? args[0] : "Scene_SplashScreen"));
        string line;
        while (!player.quit && (line = Console.ReadLine()) != null) Console.Write(player.Run(line));
        return 0;
    }
}
