using System;
using System.IO;
using System.Reflection;
using Play;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as a player would, on a fresh profile, and plays typed commands.
public static class Game
{
    public static Host Fresh(string scene = "VRUI")
    {
        NewProfile();
        return new Host().Start(scene);
    }

    // An empty save folder, and the profile singleton forgotten so the next start reads it anew.
    public static void NewProfile()
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dir);
        Restart();
    }

    public static void Restart()
    {
        typeof(PlayerDB).GetField("ins", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    public static Host Play(this Host host, params string[] commands)
    {
        foreach (var c in commands) host.Do(c);
        return host;
    }
}
