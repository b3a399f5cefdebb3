/*
 * Plays the started game through Run and checks its use of in-app billing, leaderboard sign-in,
 * ads, the rating and review prompts and its own leaderboard server. Results are read from saved
 * keys through PlayerPrefs, from scene objects, or from the captured console, where Run.Mark
 * records the log length and LogSince returns only what was printed after it. Static switches on
 * the service classes are turned back off in finally blocks, because the tests run one at a time
 * and share them.
 */
using System;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>The game's use of billing, sign-in, ads, the device dialogs and its own server.</summary>
public class ServicesTests
{
    [Fact]
    public void Billing_UnpaidLeavesTheItemLocked_APaidAnswerUnlocksAndSavesIt()
    {
        using var run = new Run();
        var shop = run.Logic._Shop;
        run.Click("ShopButton");
        // Before purchases are paid, unlocking leaves the shop showing the price and stores
        // nothing.
        shop.OnUnlockAll();
        Assert.Equal("$0.99", shop._Items[1]._Unlock.text);
        Assert.False(run.Logic._PersistentData._AllUnlocked);
        Assert.Equal(0, PlayerPrefs.GetInt("AllUnlocked"));

        // The try/finally turns the paid switch off even if the call throws, so no later test buys
        // without paying.
        IAP.MakePurchasesPaidForTest(true);
        try { shop.OnUnlockAll(); }
        finally { IAP.MakePurchasesPaidForTest(false); }
        Assert.Equal("unlocke d", shop._Items[1]._Unlock.text);
        Assert.Equal(1, PlayerPrefs.GetInt("AllUnlocked"));
        Assert.True(run.Logic._Notification.gameObject.activeSelf);

        // Restart keeps the data folder, so the unlock must come back from saved preferences.
        run.Restart();
        Assert.True(run.Logic._PersistentData._AllUnlocked);
        Assert.Equal("unlocke d", run.Logic._Shop._Items[1]._Unlock.text);
    }

    [Fact]
    public void Leaderboard_ARefusedSignInReleasesInput_AndOpensNothing()
    {
        // Without the intro, the refusal is switched on before the scene is built.
        using var run = new Run(intro: false);
        GooglePlayGames.PlayGamesPlatform.RefuseSignIn = true;
        try
        {
            run.Start();
            int mark = run.Mark();
            run.Logic.OnShowLeaderboard();
            Assert.Contains("OnAuthenticateForLeaderboard failed!", run.LogSince(mark));
            Assert.DoesNotContain("leaderboard YOUR", run.LogSince(mark));
        }
        finally { GooglePlayGames.PlayGamesPlatform.RefuseSignIn = false; }
        // A tap must still start a round after the failed sign-in, showing input was not left
        // blocked.
        run.StartRound();
    }

    [Fact]
    public void ShowAd_CountsAttempts_WaitsForTheGamesAndTheCooldown_AndResetsWhenAnAdShows()
    {
        using var run = new Run();
        var ads = run.Logic._Advertising;
        var data = run.Logic._PersistentData;
        data._AdAttempts = 0;
        data._FirstAdShown = false;
        // With these arguments the test expects nothing on the first attempt, an interstitial on
        // the second, and no further ad for about 100 seconds after one shows.
        ads.Init(2, 3, 100, true);

        int mark = run.Mark();
        ads.ShowAd();
        Assert.Equal(1, data._AdAttempts);
        Assert.DoesNotContain("show interstitial", run.LogSince(mark));
        ads.ShowAd();
        Assert.Contains("show interstitial", run.LogSince(mark));
        Assert.Equal(0, data._AdAttempts);
        Assert.True(data._FirstAdShown);
        Assert.InRange((data._TimeForAdd - DateTime.Now).TotalSeconds, 95, 101);
        Assert.Equal(0, PlayerPrefs.GetInt("AdAttempts"));

        mark = run.Mark();
        for (int i = 0; i < 3; i++) ads.ShowAd();
        Assert.Equal(3, data._AdAttempts);
        Assert.DoesNotContain("show", run.LogSince(mark).Replace("ShowInterstitial", ""));

        // Moving the cooldown into the past and switching the last Init argument to false makes
        // the next ad a rewarded video.
        data._TimeForAdd = DateTime.Now.AddSeconds(-1);
        ads.Init(2, 3, 100, false);
        ads.ShowAd();
        string log = run.LogSince(mark);
        Assert.Contains("show rewarded video", log);
        // Volume is set to 0 before it is set back to 1, so sound is muted around the video.
        Assert.True(log.IndexOf("global volume 0 ") < log.IndexOf("global volume 1 "));
        Assert.Equal(0, data._AdAttempts);
    }

    [Fact]
    public void EveryFourthGameOver_AsksPresage_AndItsMissingAdRunsTheGamesRule()
    {
        using var run = new Run(intro: false);
        // Keys written before Start set the stored version and the A/B advertising flag for this
        // run.
        run.Prefs("{\"Version\": 1, \"AB_000_Advertising\": 1}");
        run.Start();
        run.Logic._PersistentData._AdAttempts = 0;
        run.Logic._Advertising.UpdateConfig(2, 2, 0);
        for (int game = 0; game < 5; game++)
        {
            run.PlayRound();
            run.BackToMenu();
        }
        // Games 1 and 5 ask Presage; its missing ad counts as an attempt, and the second one shows.
        Assert.Equal(2, run.Log.Split("ad to serve interstitial").Length - 1);
        Assert.Equal(1, run.Log.Split("[Supersonic] show interstitial").Length - 1);
        Assert.Equal(0, run.Logic._PersistentData._AdAttempts);
        Assert.True(run.Logic._PersistentData._FirstAdShown);
        Assert.Equal(5, run.Logic.countPresage);
    }

    [Fact]
    public void Rate_EachAnswerIsStored_AndOnlyOneAnswerIsHandledPerPrompt()
    {
        using var run = new Run();
        run.Logic.OnRate();
        EtceteraAndroidManager.alertButtonClicked("Yes, rate it!");
        Assert.Equal(1, PlayerPrefs.GetInt("EtceteraRated"));
        Assert.Contains("OpenURL http://itunes.apple.com/app/id1000000000", run.Log);

        run.Logic.OnRate();
        // Remind me later clears the rated flag and stores a UTC time about 24 hours ahead.
        EtceteraAndroidManager.alertButtonClicked("Remind me later");
        Assert.Equal(0, PlayerPrefs.GetInt("EtceteraRated"));
        var remind = DateTime.Parse(PlayerPrefs.GetString("EtceteraRateTime"));
        Assert.InRange((remind - DateTime.UtcNow).TotalHours, 23.9, 24.1);

        run.Logic.OnRate();
        EtceteraAndroidManager.alertButtonClicked("Don't ask again");
        Assert.Equal(1, PlayerPrefs.GetInt("EtceteraRated"));

        // No prompt is open now, so this answer is ignored; had it been handled, the flag would
        // drop to 0.
        EtceteraAndroidManager.alertButtonClicked("Remind me later");
        Assert.Equal(1, PlayerPrefs.GetInt("EtceteraRated"));
    }

    [Fact]
    public void AReviewIsAskedOnTheThirdGameOver_OnceTheBestIsThirty()
    {
        using var run = new Run();
        // The best score is set to 30 before any round is played.
        run.Logic._PersistentData._BestScore = 30;
        for (int game = 1; game <= 3; game++)
        {
            run.PlayRound();
            // The log accumulates, so this checks the prompt is absent after games 1 and 2 and
            // present after game 3.
            Assert.Equal(game == 3, run.Log.Contains("review Rate Mr. Muscle: Thanks for playing our game. If you're having fun, please rate Mr. Muscle in the Google Play Store and earn"));
            run.BackToMenu();
        }
    }

    [Fact]
    public void Server_LastWeeksOwnRowIsShown_WithItsRank()
    {
        using var run = new Run();
        var backend = run.Logic._BackendHelper;
        DateTime lastWeek = DateTime.Now.AddDays(-7);
        backend.SubmitResult("someone-else", "Ann", 50, lastWeek, "AND", "", null);
        // Last week Ann scored 50 and the player 20, so the player's own row ranks 2nd; the frames
        // give the submissions time to complete.
        backend.SubmitResult(run.Logic._UUID, "Player", 20, lastWeek, "AND", "", null);
        run.Player.Frames(2);

        run.Click("LeaderboardsButton");
        run.Player.Wait(1);
        var board = run.Logic._Leaderboards._Leaderboard;
        Assert.True(board._LastWeekRow.gameObject.activeSelf);
        Assert.False(board._HaventPlayed.activeSelf);
        Assert.Equal(("2.", "You", "20"), (board._LastWeekRow._Rank.text, board._LastWeekRow._Name.text, board._LastWeekRow._Score.text));
        Assert.Empty(board._Rows);
    }

    [Fact]
    public void Server_HallOfFameGroupsByWeeksWon_MarksTheBestGroup_AndMakesTheWinnerAHallOfFamer()
    {
        using var run = new Run();
        var backend = run.Logic._BackendHelper;
        string me = run.Logic._UUID;
        for (int week = 1; week <= 3; week++)
        {
            DateTime when = DateTime.Now.AddDays(-7 * week);
            // The player wins weeks 1 and 2 with 90 against Ann's 41 and 42 and loses week 3 with
            // 1 against her 43.
            backend.SubmitResult(me, "Player", week == 3 ? 1 : 90, when, "AND", "", null);
            backend.SubmitResult("ann", "Ann", 40 + week, when, "AND", "", null);
        }
        // Bob's only result is this week's, yet he is expected in the one-victory group, listed
        // before Ann.
        backend.SubmitResult("bob", "Bob", 70, DateTime.Now, "AND", "", null);
        run.Player.Frames(2);

        run.Click("LeaderboardsButton");
        run.Player.Wait(1);
        var groups = run.Logic._Leaderboards._HallOfFame._Groups;
        Assert.Equal(new[] { "2 victories", "1 victory" }, groups.ConvertAll(g => g._Name.text));
        Assert.Equal("You", Assert.Single(groups[0]._Rows)._Name.text);
        Assert.Equal(new[] { "Bob", "Ann" }, groups[1]._Rows.ConvertAll(r => r._Name.text));
        Assert.True(groups[0]._Best.gameObject.activeSelf);
        Assert.False(groups[1]._Best.gameObject.activeSelf);
        // The second group must start below the first group's row, so the groups don't overlap.
        Assert.True(groups[1].transform.localPosition.y < groups[0]._Rows[0].transform.position.y - groups[0].transform.position.y);
        Assert.Equal(1, PlayerPrefs.GetInt("HallOfFamer"));
    }

    [Fact]
    public void Server_Stopped_RepliesFail_WithStatusMinusOne_AndChangeNothing()
    {
        using var run = new Run(intro: false);
        // Disposing the server before Start makes every request fail, logged with status −1.
        run.Server.Dispose();
        run.Start();
        Assert.Contains("OnConfigurationCompleted (-1)", run.Log);
        Assert.Equal(6, run.Logic._PersistentData._ConfigFirstAd);

        run.PlayRound();
        Assert.Contains("SubmitResult (-1)", run.Log);
        run.BackToMenu();
        run.Click("LeaderboardsButton");
        run.Player.Wait(1);
        Assert.Contains("OnCurrentResultsCompleted (-1)", run.Log);
        Assert.Contains("OnHofCompleted (-1)", run.Log);
        Assert.Empty(run.Logic._Leaderboards._Leaderboard._Rows);
        Assert.False(run.Logic._PersistentData._Weekly1st);
        Assert.Empty(EngineLoop.Exceptions);
    }
}
