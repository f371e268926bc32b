// The tests' harness: one fresh run of the host in its own data folder, driven by the host's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Play : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
    readonly List<string> errors = new List<string>();

    /// <summary>Starts the host on a fresh data folder; prefs such as "HigestLevel=3" are saved over a first run's defaults, then it starts again.</summary>
    public Play(params string[] prefs)
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
        Application.logMessageReceived += OnLog;
        Host.Start();
        if (prefs.Length == 0) return;
        foreach (var pref in prefs) PlayerPrefs.SetString(pref.Split('=')[0], pref.Split('=')[1]);
        Host.Start();
    }

    /// <summary>Runs the commands and returns what they printed, and what the game printed meanwhile (sounds, ads, addresses).</summary>
    public string Do(params string[] commands)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var command in commands) Host.Execute(command, output);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Opens mission N from the menu as a player does (paging forward; seed HigestLevel=N to unlock it; 0 is free roam) and lets it start.</summary>
    public string Mission(int mission)
    {
        var pages = Enumerable.Repeat("tap Forward", Math.Max(0, mission - 1) / 10);
        return Do(new[] { "tap Play" }.Concat(pages).Concat(new[] { mission == 0 ? "tap FreeRoam" : "tap " + mission, "wait 0.1" }).ToArray());
    }

    /// <summary>Puts an object, such as the player, at a place of the world, as a test may.</summary>
    public static void Place(string name, float x, float y, float z)
    {
        Engine.FindAnywhere(name).transform.position = new Vector3(x, y, z);
    }

    /// <summary>The output's lines, to assert that a whole line is there.</summary>
    public static string[] Lines(string output) { return output.Split(Environment.NewLine); }

    /// <summary>Fails the test if the game logged any error or exception.</summary>
    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Assert.True(errors.Count == 0, "logged:\n" + string.Join("\n", errors));
    }

    void OnLog(string message, string stack, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) errors.Add(type + ": " + message + "\n" + stack);
    }
}
