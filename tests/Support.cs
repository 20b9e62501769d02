using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Runs the program as a user does: a fresh host process, a save folder, a script.</summary>
public static class HostRun
{
    public static string Root
    {
        get
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Game.slnx"))) dir = Path.GetDirectoryName(dir);
            return dir;
        }
    }

    /// <summary>A new save folder holding the given files (name, content).</summary>
    public static string Save(params (string file, string text)[] files)
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (var (file, text) in files) File.WriteAllText(Path.Combine(dir, file), text);
        return dir;
    }

    /// <summary>A player past the tutorial.</summary>
    public static string Player(string cloud = "", string store = "") => Save(("cloud.txt", "tutorialStage=4\n" + cloud), ("store.txt", store));

    public static string Run(string save, string script, string opponents = "bot", string web = null, int seed = 7)
    {
        string scriptFile = Path.Combine(save, "script.txt");
        File.WriteAllText(scriptFile, script.Replace("; ", "\n") + "\nquit\n");
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\" \"" + scriptFile + "\"")
        {
            RedirectStandardOutput = true,
            WorkingDirectory = Root,
        };
        start.Environment["GAME_SAVE_DIR"] = save;
        start.Environment["GAME_WEB_DIR"] = web ?? Path.Combine(Root, "stubs", "web");
        start.Environment["GAME_OPPONENTS"] = opponents;
        start.Environment["GAME_SEED"] = seed.ToString();
        using Process p = Process.Start(start);
        string output = p.StandardOutput.ReadToEnd();
        p.WaitForExit();
        Assert.DoesNotContain("ERROR", output);
        return output;
    }

    /// <summary>A copy of the web folder whose mediation XML has the given text in place of version 1.0.0.</summary>
    public static string Web(string version)
    {
        string web = Path.Combine(Save(), "web");
        foreach (string file in Directory.GetFiles(Path.Combine(Root, "stubs", "web"), "*.php", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(web, Path.GetRelativePath(Path.Combine(Root, "stubs", "web"), file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.WriteAllText(copy, File.ReadAllText(file).Replace("<number>1.0.0</number>", version));
        }
        return web;
    }

    public static string Cloud(string save) => File.ReadAllText(Path.Combine(save, "cloud.txt"));
}

/// <summary>The game's scene in this process, for the rules that run without a user.</summary>
public class EngineFixture
{
    public EngineFixture()
    {
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", HostRun.Player());
        Environment.SetEnvironmentVariable("GAME_WEB_DIR", Path.Combine(HostRun.Root, "stubs", "web"));
        UnityEngine.Random.generator = new System.Random(3);
        Program.Start();
        Engine.Run(1);
    }
}

[CollectionDefinition("Engine")]
public class EngineCollection : ICollectionFixture<EngineFixture> { }
