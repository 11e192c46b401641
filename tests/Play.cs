// Runs the game from its start as the player does, with a fresh install in a folder of its own,
// and keeps what it printed.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    static readonly int clockPort = WorldClockServer.Start();
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;
    public readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public Play(string language = "C.UTF-8", bool start = true)
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + clockPort);
        Environment.SetEnvironmentVariable("HOME", Home);
        Environment.SetEnvironmentVariable("LC_ALL", null);
        Environment.SetEnvironmentVariable("LANG", language);
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Console.SetOut(output);
        if (start) Start();
    }

    /// <summary>Opens the game: the startup scene, then the menu once the splash is over.</summary>
    public Play Start()
    {
        Engine.Reset();
        Player.Start();
        return Do("wait 4");
    }

    /// <summary>Typed commands, one a line.</summary>
    public Play Do(params string[] commands)
    {
        foreach (string c in commands) Player.Do(c);
        return this;
    }

    /// <summary>What was printed since the last call.</summary>
    public string Take()
    {
        string s = output.ToString();
        output.GetStringBuilder().Clear();
        return s;
    }

    public string Screen()
    {
        Take();
        Player.Show();
        return Take();
    }

    public static GameManagerSingleton Game => GameManagerSingleton.instance;

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        try { Directory.Delete(Home, true); } catch (IOException) { }
    }
}
