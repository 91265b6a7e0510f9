using System;
using System.IO;
using System.Linq;
using BestHTTP;
using GamePlayer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the game through the player: a fresh PlayerPrefs file (seeded by the test where it
/// asks), its own server stand-in, the player's scene and commands on stepped game time.
/// </summary>
public sealed class Game : IDisposable
{
    public static readonly string Directions = "上下左右";
    readonly string prefs = Path.Combine(Path.GetTempPath(), "huarongdao-test-" + Guid.NewGuid() + ".json");
    public GameServer Server;
    public ScenePlayer Player;
    public string Screen;

    public Game(params (string key, string value)[] saved)
    {
        PlayerPrefs.Load(prefs);
        foreach (var (key, value) in saved) PlayerPrefs.SetString(key, value);
        StartServer();
        Restart();
    }

    /// <summary>A new server stand-in on a free port, where the game's requests now go.</summary>
    public void StartServer()
    {
        Server = new GameServer(0, DataFile);
        HTTPManager.Proxy = new Uri("http://127.0.0.1:" + Server.Port);
    }

    /// <summary>The server's data file; a test may point it at one of its own.</summary>
    public static string DataFile;

    public Manager Manager => Player.scene.manager;
    public int SavedGold => int.Parse(PlayerPrefs.GetString("Gold"));

    /// <summary>A new start of the game on the same PlayerPrefs file.</summary>
    public string Restart()
    {
        Player = new ScenePlayer();
        return Screen = Player.Start();
    }

    public string Do(params string[] commands)
    {
        foreach (var command in commands) Screen = Player.Do(command);
        return Screen;
    }

    public string OpenDifficulty(int difficulty) => Do("play", "difficulty " + difficulty, "wait 1");

    /// <summary>The drag command for one step of the level's solution, e.g. "A,下" -> "drag A down".</summary>
    public static string DragFor(string step) => "drag " + step[0] + " " + new[] { "up", "down", "left", "right" }[Directions.IndexOf(step[2])];

    /// <summary>Plays the level's own solution by drags, then waits for the win dialog and its stars.</summary>
    public string Solve()
    {
        Do(Manager.LevelData.stepList.Select(DragFor).ToArray());
        return Do("wait 3");
    }

    public void Dispose()
    {
        Server.Dispose();
        File.Delete(prefs);
    }
}
