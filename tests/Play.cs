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

    public static void Prefs(string key, object value)
    {
        if (value is int i) PlayerPrefs.SetInt(key, i);
        else PlayerPrefs.SetString(key, (string)value);
    }

    /// <summary>A fresh install that has had its tutorial, on this level.</summary>
    public static Play AfterTutorial(int level = 1, params (string, object)[] prefs)
    {
        var play = new Play(start: false);
        Prefs(ConstVars.tutoKey, 0);
        Prefs(ConstVars.kLevelPlayed, level);
        foreach (var (key, value) in prefs) Prefs(key, value);
        return play.Start();
    }

    /// <summary>Waits for the oldest piece to leave the dino's arc and fall.</summary>
    public GarbageItem NextPiece(float seconds = 6)
    {
        for (int i = 0; i < seconds * 60; i++)
        {
            var pieces = Game.swipeGarbageItems;
            if (pieces.Count > 0 && pieces[0].transform.position.y < 2.6f && pieces[0].column == 0) return pieces[0];
            Engine.Frame();
        }
        return null;
    }

    public static TrashCan FrontCan(string tag)
        => Engine.SceneObjects.Select(g => g.GetComponent<TrashCan>()).FirstOrDefault(c => c != null
            && "GarbageType" + c.trashCanType == tag && Math.Abs(c.transform.position.x) < 3);

    /// <summary>Swipes the next piece into the can of its colour, turning the cans first when that can is behind.</summary>
    public void Sort(int pieces)
    {
        for (int n = 0; n < pieces; n++)
        {
            GarbageItem piece = NextPiece();
            Assert.NotNull(piece);
            for (int turns = 0; FrontCan(piece.tag) == null && turns < 3; turns++) Do("swipe cans right");
            Do(FrontCan(piece.tag).transform.position.x < 0 ? "swipe left" : "swipe right", "wait 0.2", "swipe down", "wait 0.3");
        }
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.Reset();
        try { Directory.Delete(Home, true); } catch (IOException) { }
    }
}
