using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs, each run through the scene and frame loop of examples/Play.</summary>
public class GameJobsTests
{
    [Fact]
    public void Intro_SignsIn_DropsTheGuy_PopsTheMenu_AndFetchesTheAdConfiguration()
    {
        using var run = new Run(intro: false);
        run.Server.FirstAd = 7;
        run.Start();
        string log = run.Log;

        Assert.True(log.IndexOf("signed in as Player") < log.IndexOf("play fall"));
        Assert.True(log.IndexOf("play fall") < log.IndexOf("play impact"));
        Assert.Contains("music music-menu", log);
        Assert.Contains("badge shown", log);
        Assert.Contains("OnConfigurationCompleted (200)", log);
        Assert.Equal(7, run.Logic._PersistentData._ConfigFirstAd);
        Assert.False(run.Logic._Fade.activeSelf);
        Assert.Contains("text TapToPlayLabel: tap to play", run.Player.Look());
        Assert.Contains("clickable: TapZone, SettingsButton, ShopButton, LeaderboardsButton", run.Player.Look());
        Assert.Empty(EngineLoop.Exceptions);
    }
}
