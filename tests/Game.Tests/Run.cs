using System;
using System.IO;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game as examples/Play makes it: a game server stand-in, a fresh data folder,
/// the scene and the frame loop; the printed log is kept.
/// </summary>
public sealed class Run : IDisposable
{
    public readonly GameServer.Server Server;
    public readonly string DataDir;
    public Player Player;
    readonly StringWriter _Log = new StringWriter();
    readonly TextWriter _Out = Console.Out;

    public CGameLogic Logic => Player.Scene.Logic;
    public string Log => _Log.ToString();

    /// <summary>Starts the game and plays the intro into the menu.</summary>
    public Run(string dataDir = null, GameServer.Server server = null, bool intro = true)
    {
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Server = server ?? new GameServer.Server();
        Console.SetOut(_Log);
        EngineLoop.Reset(DataDir);
        AudioController.StopAll();
        if (intro) Start();
    }

    /// <summary>Stored keys as a player's earlier runs would have left them.</summary>
    public void Prefs(string json)
    {
        Directory.CreateDirectory(DataDir);
        File.WriteAllText(Path.Combine(DataDir, "prefs.json"), json);
    }

    public void Start()
    {
        Player = new Player(Scene.Build(Server.Url));
        Player.Wait(3);
    }

    /// <summary>Log lines written since the mark.</summary>
    public int Mark() => _Log.ToString().Length;
    public string LogSince(int mark) => _Log.ToString().Substring(mark);

    /// <summary>The same data folder and server, a new scene: as a restart of the app.</summary>
    public void Restart()
    {
        EngineLoop.Reset(DataDir);
        AudioController.StopAll();
        Start();
    }

    public bool WaitUntil(Func<bool> condition, float seconds = 10)
    {
        for (float t = 0; t < seconds; t += Player.FrameTime)
        {
            if (condition()) return true;
            Player.Frames(1);
        }
        return condition();
    }

    public void Click(string name) => Assert.True(Player.Click(name), "nothing clickable is named " + name);

    public bool RoundRunning => Logic._Brick.gameObject.activeSelf;
    public bool ResultShown => Logic._GameOverText.gameObject.activeSelf;

    /// <summary>Starts a round and cuts off-centre until the lifter falls; the results are then shown.</summary>
    public void PlayRound()
    {
        StartRound();
        CutUntilOver();
    }

    public void StartRound()
    {
        Player.Tap();
        Assert.True(WaitUntil(() => RoundRunning));
    }

    public void CutUntilOver()
    {
        for (int cut = 0; cut < 30 && !ResultShown; cut++)
        {
            Player.Wait(0.3f);
            Player.Tap();
        }
        Assert.True(WaitUntil(() => ResultShown, 30));
        Player.Wait(3);
    }

    /// <summary>A tap on the results, and the way back into the menu.</summary>
    public void BackToMenu()
    {
        Player.Tap();
        Assert.True(WaitUntil(() => !ResultShown));
        Player.Wait(2);
    }

    public void Dispose()
    {
        Console.SetOut(_Out);
        EngineLoop.Reset(DataDir);
        Server.Dispose();
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
    }
}
