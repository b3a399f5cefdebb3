/*
 * Plays the whole game through Run, which builds the scene against the test server, steps the
 * frame loop and keeps a text log. The log holds sounds, music, analytics events, server calls and
 * platform stubs. Each test acts through named clicks, taps, swipes, back presses, keys or raw
 * touches. It then checks saved PlayerPrefs, component fields and the order of entries in Run.Log.
 * Tests that need their own prefs or server settings build Run with intro: false, set them and
 * then call Start, so the intro reads them. Mark and LogSince limit a check to entries written
 * after a given point.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs, each run through the scene and frame loop of examples/Play.</summary>
public class GameJobsTests
{
    [Fact]
    public void Intro_SignsIn_DropsTheGuy_PopsTheMenu_AndFetchesTheAdConfiguration()
    {
        // The intro is held back so the server's ad settings can be set first. Start then runs it.
        using var run = new Run(intro: false);
        run.Server.FirstAd = 7;
        run.Server.MinSecondsBetweenAds = 77;
        run.Start();
        string log = run.Log;

        // Sign-in is logged before the fall sound, and the fall sound before the impact sound, so
        // the intro's steps run in that order.
        Assert.True(log.IndexOf("signed in as Player") < log.IndexOf("play fall"));
        Assert.True(log.IndexOf("play fall") < log.IndexOf("play impact"));
        Assert.Contains("music music-menu", log);
        Assert.True(Adligator.Badge.shown);
        // The three ad settings from the server are saved to prefs. The seconds value is also
        // applied to the advertising component.
        Assert.Equal((7, 4, 77), (PlayerPrefs.GetInt("ConfigFirstAd"), PlayerPrefs.GetInt("ConfigNextAd"), PlayerPrefs.GetInt("ConfigSecondsBetweenAds")));
        Assert.Equal(77, run.Logic._Advertising.SecondsBetweenAds);
        Assert.False(run.Logic._Fade.activeSelf);
        // Look returns a text description of what the player can see and click. The menu must
        // offer the tap zone and the three menu buttons.
        Assert.Contains("image TapToPlayPlane", run.Player.Look());
        Assert.Contains("clickable: TapZone, SettingsButton, ShopButton, LeaderboardsButton", run.Player.Look());
        // EngineLoop.Exceptions gathers errors thrown by components during frames. An empty list
        // means the intro ran without any.
        Assert.Empty(EngineLoop.Exceptions);

        // The menu idle sways the body, and the arms' targets keep their place on it.
        var guy = run.Logic._Guy;
        // The left arm target's x, taken in the body's rotated frame, so the body's sway alone
        // does not change it.
        float ArmX() => (Quaternion.Inverse(guy._Body.rotation) * (guy._ShoulderLeftIK._Target.position - guy._Body.position)).x;
        // Sixty samples, two frames apart, cover 120 frames of idle motion.
        var arm = Enumerable.Range(0, 60).Select(_ => { run.Player.Frames(2); return (ArmX(), guy._Body.position.x); }).ToList();
        Assert.True(arm.Max(a => a.Item2) - arm.Min(a => a.Item2) > 1f);
        // Body x moves by more than one unit, while the arm's body-relative x varies by less than
        // 0.01.
        Assert.True(arm.Max(a => a.Item1) - arm.Min(a => a.Item1) < 0.01f);
    }

    [Fact]
    public void Round_CutsScore_APerfectCutScoresTwice_AndTooMuchLeanEndsIt()
    {
        using var run = new Run();
        var logic = run.Logic;
        Texture background = logic._Background._Background.GetComponent<Renderer>().material.mainTexture;

        run.Player.Tap();
        Assert.True(run.WaitUntil(() => logic._GoText.gameObject.activeSelf));
        // The first tap leaves the menu. The GO text appears before the round is reported as
        // running.
        Assert.True(run.WaitUntil(() => run.RoundRunning));
        // Starting a round switches the background texture.
        Assert.NotEqual(background, logic._Background._Background.GetComponent<Renderer>().material.mainTexture);
        Assert.Equal("0", logic._CountText.text);

        // The first brick starts in the middle: a cut at once is perfect.
        run.Player.Tap();
        // A cut with no wait lands on the centred first brick. A perfect cut scores twice, giving
        // 2, and a perfect combo of 1.
        run.Player.Wait(1);
        Assert.Contains("play perfect", run.Log);
        Assert.Equal("2", logic._CountText.text);
        Assert.Equal(1, logic._PersistentData._BestPerfectCombo);
        // The perfect cut leaves the left weight wider than the barbell's minimum.
        Assert.True(logic._Guy._Barbell._LeftWeight._Width > logic._Guy._Barbell._MinSize);

        // Later bricks start at an edge, so a cut at once is far off and the lifter leans.
        run.Player.Tap();
        run.Player.Wait(0.5f);
        Assert.Equal("3", logic._CountText.text);
        Assert.NotEqual(0f, logic._Guy._Lean);
        // Nothing more is cut, so the round must end and the result show within 15 seconds.
        Assert.True(run.WaitUntil(() => run.ResultShown, 15));

        // With no other background to blend to, the next round still starts.
        run.Player.Wait(3);
        run.BackToMenu();
        // A list that holds only the current texture leaves no different background to blend to.
        logic._Background._BackgroundTextures = new List<Texture> { logic._Background._Background.GetComponent<Renderer>().material.mainTexture };
        // StartRound runs on a worker task with a 30-second limit, so a round that never starts
        // fails the test instead of hanging it.
        Assert.True(Task.Run(run.StartRound).Wait(TimeSpan.FromSeconds(30)));
    }

    [Fact]
    public void GameOver_SavesBestAndSlices_SubmitsTheResult_ShowsTheScore_AndReturnsToTheMenu()
    {
        using var run = new Run();
        // With fresh prefs, after one round the best score and the total slices both equal that
        // round's score.
        run.PlayRound();
        int score = run.Logic.GetScore();
        Assert.True(score > 0);
        Assert.Equal(score, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(score, PlayerPrefs.GetInt("Slices"));
        // The score is reported to the leaderboard, sent as a GameOver event and submitted to the
        // backend, which answers 200.
        Assert.Contains($"report {score} to", run.Log);
        Assert.Contains($"event Player:GameOver {score}", run.Log);
        Assert.Contains("SubmitResult (200)", run.Log);
        Assert.True(run.Logic._GameOverText._NewBestImage.gameObject.activeSelf);

        run.BackToMenu();
        Assert.True(run.Logic._TapToPlay.gameObject.activeSelf);
        // Only the log after the last jump sound is searched, so the menu music found is the music
        // started on returning, not the intro's.
        Assert.Contains("music music-menu", run.Log.Substring(run.Log.LastIndexOf("play jump")));

        run.PlayRound();
        var over = run.Logic._GameOverText;
        // The new-best image shows exactly when the second score beats the first.
        Assert.Equal(run.Logic.GetScore() > score, over._NewBestImage.gameObject.activeSelf);
        Assert.Equal(run.Logic._PersistentData._Slices.ToString(), over._SlicesScore.text);
        // Slices add up across rounds: the saved total is the sum of both scores.
        Assert.Equal(score + run.Logic.GetScore(), PlayerPrefs.GetInt("Slices"));
    }

    [Fact]
    public void Settings_TogglesAreSavedAndSetTheVolume_SupportOpensMail_AndBackCloses()
    {
        using var run = new Run();
        var logic = run.Logic;
        run.Click("SettingsButton");
        // Opening a panel animates it in. The one-second wait lets it finish before its checkboxes
        // take clicks.
        run.Player.Wait(1);
        Assert.True(logic._Settings.IsVisible());
        Assert.True(logic._SFXCheckBox.GetComponent<Collider2D>().enabled);

        run.Click("SFXCheckbox");
        run.Click("MusicCheckbox");
        // Each toggle is saved at once and mutes its audio category. Each GetInt default is the
        // opposite of the expected value, so a missing key fails the assert.
        Assert.Equal(0, PlayerPrefs.GetInt("SFX", 1));
        Assert.Equal(0, PlayerPrefs.GetInt("Music", 1));
        Assert.Equal(0f, AudioController.GetCategoryVolume("SFX"));
        Assert.Equal(0f, AudioController.GetCategoryVolume("MUSIC"));
        run.Click("SFXCheckbox");
        Assert.Equal(1, PlayerPrefs.GetInt("SFX", 0));

        run.Click("SupportButton");
        // The support button hands a message to the mail stub, which writes it to the log.
        Assert.Contains("[email] to support@", run.Log);

        run.Click("BackButton");
        run.Player.Wait(1);
        Assert.False(logic._Settings.IsVisible());
        // Closing disables the checkbox colliders again, so hidden controls cannot be clicked.
        Assert.False(logic._SFXCheckBox.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void Shop_ShowsFigures_TurnsByButtonsAndSwipes_EquipsAnAvailableItem_AndBuysUnpaid()
    {
        using var run = new Run(intro: false);
        // These prefs are written before Start, so the shop reads a saved best score of 12.
        run.Prefs("{\"Version\": 1, \"BestScore\": 12}");
        run.Start();
        var shop = run.Logic._Shop;
        run.Click("ShopButton");
        run.Player.Wait(1);
        // The info label shows text built from the saved best score.
        Assert.Contains("be st 12", shop._InfoLabel.shownText);
        Assert.Equal("$0.99", shop._Items[0]._Unlock.text);

        run.Click("RemoveAdsBuyButton");
        // The store stub reports the remove-ads purchase as unpaid, so ads stay on.
        Assert.Contains("purchase cz.garnezo.mrmuscle.removeads: unpaid", run.Log);
        Assert.False(run.Logic._PersistentData._AdsRemoved);

        run.Click("ShopNextButton");
        Assert.Equal(1, shop._CurrentItem);
        run.Player.Swipe(left: true);
        // The next button and a left swipe each move one item on, taking the shop from 0 to 2.
        Assert.Equal(2, shop._CurrentItem);
        run.Player.Wait(0.5f);
        run.Click("HeadbandEquipButton");
        // Equip toggles. The first click saves 1 and shows the item's object, and the second click
        // saves 0.
        Assert.Equal(1, PlayerPrefs.GetInt("item.headband"));
        Assert.True(shop._Items[2]._Objects[0].activeSelf);
        run.Click("HeadbandEquipButton");
        Assert.Equal(0, PlayerPrefs.GetInt("item.headband"));

        // A right swipe goes back to item 1, so the raw leftward swipe below should land on item
        // 2.
        run.Player.Swipe(left: false);
        // A finger that rests for a frame in the middle of its swipe still turns one item.
        foreach (var (x, phase) in new[] { (360, TouchPhase.Began), (290, TouchPhase.Moved), (290, TouchPhase.Stationary), (220, TouchPhase.Moved), (150, TouchPhase.Moved), (150, TouchPhase.Ended) })
        {
            // Each step sets one touch for finger 1 and runs one frame, so the Stationary phase
            // lasts exactly one frame.
            Input.SetTouches(new Touch { fingerId = 1, phase = phase, position = new Vector2(x, 400) });
            run.Player.Frames(1);
        }
        // Calling SetTouches with no argument clears the touches before the next checks.
        Input.SetTouches();
        Assert.Equal(2, shop._CurrentItem);
        run.Player.Swipe(left: false);
        run.Click("ShopPrevButton");
        // One more right swipe and the previous button bring the shop back to item 0.
        Assert.Equal(0, shop._CurrentItem);
        run.Click("RestoreButton");
        // Restore finds no purchases in the store stub.
        Assert.Contains("restore: nothing to restore", run.Log);
        run.Click("BackButton");
        run.Player.Wait(1);
        Assert.False(shop.IsVisible());
    }

    [Fact]
    public void Leaderboards_ShowTheWeekFromTheServer_WithTheOwnRowAsYou_AndTheHallOfFame()
    {
        using var run = new Run();
        // Another player's result is submitted first with a score of 0, so the week has two
        // entries and the player's round ranks above it.
        run.Logic._BackendHelper.SubmitResult("someone-else", "Ann", 0, System.DateTime.Now, "AND", "", null);
        run.PlayRound();
        run.BackToMenu();
        var boards = run.Logic._Leaderboards;

        run.Click("LeaderboardsButton");
        run.Player.Wait(1);
        var rows = boards._Leaderboard._Rows;
        Assert.Equal(new[] { "You", "Ann" }, rows.Select(r => r._Name.text));
        Assert.Equal(("1.", "2."), (rows[0]._Rank.text, rows[1]._Rank.text));
        // The player's own row is labelled You and coloured with _PlayerColor. Other rows get a
        // different colour.
        Assert.Equal(boards._Leaderboard._PlayerColor, rows[0]._Name.color);
        Assert.NotEqual(boards._Leaderboard._PlayerColor, rows[1]._Name.color);
        // Placing first is counted in prefs: one first place and no second places.
        Assert.Equal((1, 0), (PlayerPrefs.GetInt("Weekly1st"), PlayerPrefs.GetInt("Weekly2nd")));
        Assert.Contains("ends in", boards._Leaderboard._Countdown.text);
        Assert.True(boards._Leaderboard._HaventPlayed.activeSelf);
        // The hall of fame holds a single group with the player's single row, and prefs mark the
        // player as a hall-of-famer.
        Assert.Equal("You", Assert.Single(Assert.Single(boards._HallOfFame._Groups)._Rows)._Name.text);
        Assert.Equal(1, PlayerPrefs.GetInt("HallOfFamer"));

        run.Player.Swipe(left: true);
        // _CurrentItem is a float page index. The swipe moves to page 1 and lights its dot.
        Assert.Equal(1f, boards._CurrentItem);
        Assert.True(boards._ActiveDots[1].activeSelf);
        run.Click("LeaderboardsPrevButton");
        Assert.Equal(0f, boards._CurrentItem);
        run.Click("BackButton");
        Assert.False(boards.IsVisible());
    }

    [Fact]
    public void TrophyButton_SignsInWhenNeeded_ReportsTheBest_AndOpensTheBoard()
    {
        using var run = new Run(intro: false);
        // Sign-in is refused only during Start. The finally block restores it even if Start
        // throws, so later tests are not affected.
        GooglePlayGames.PlayGamesPlatform.RefuseSignIn = true;
        try { run.Start(); }
        finally { GooglePlayGames.PlayGamesPlatform.RefuseSignIn = false; }
        Assert.False(Social.localUser.authenticated);

        run.PlayRound();
        int best = run.Logic._PersistentData._BestScore;
        // Mark records the log position, so only the entries from the trophy click are checked.
        int mark = run.Mark();
        run.Click("TrophyButton");
        string log = run.LogSince(mark);
        // The click signs in, reports the best score and opens the leaderboard that shows it.
        Assert.Contains("signed in as Player", log);
        Assert.Contains($"report {best} to YOUR_LEADERBOARD_ID", log);
        Assert.Contains($"leaderboard YOUR_LEADERBOARD_ID: Player {best}", log);
    }

    [Fact]
    public void Share_WritesTheScreenshot_AndHandsItToTheShareSheet_WithBestOrLastScore()
    {
        using var run = new Run(intro: false);
        run.Prefs("{\"Version\": 1, \"BestScore\": 42}");
        run.Start();
        string screenshot = Path.Combine(run.DataDir, "screenshot.jpg");

        run.Click("ShareButton");
        // With no round played, the share text uses the saved best score of 42.
        Assert.Contains("high score of 42.", run.Log);
        Assert.Contains("image " + screenshot, run.Log);
        // The file starts with the JPEG start-of-image marker, FF D8.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(screenshot).Take(2));
        Assert.Contains("event Player:Share:Menu", run.Log);

        run.PlayRound();
        run.Click("ResultShareButton");
        // Sharing from the result screen uses the last round's score instead.
        Assert.Contains($"I just scored {run.Logic.GetScore()} in", run.Log);
    }

    [Fact]
    public void Escape_ClosesEachPanel_AndQuitsFromTheMenu()
    {
        using var run = new Run();
        foreach (var (button, visible) in new (string, System.Func<bool>)[]
        {
            ("SettingsButton", run.Logic._Settings.IsVisible), ("ShopButton", run.Logic._Shop.IsVisible), ("LeaderboardsButton", run.Logic._Leaderboards.IsVisible),
        })
        {
            // Each panel is opened, closed with back, and checked not to request quitting.
            run.Click(button);
            run.Player.Wait(1);
            Assert.True(visible());
            run.Player.Back();
            run.Player.Wait(1);
            Assert.False(visible());
            Assert.False(Application.quitRequested);
        }
        // With no panel open, back requests quitting the application.
        run.Player.Back();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void Persistence_KeepsSettingsBestScoreAndEquipment_AcrossARestart()
    {
        using var run = new Run(intro: false);
        run.Prefs("{\"Version\": 1, \"BestScore\": 12}");
        run.Start();
        run.Click("SettingsButton");
        run.Player.Wait(1);
        // Unchecking music and then closing the settings with back saves the choice to prefs.
        run.Click("MusicCheckbox");
        run.Player.Back();
        run.Player.Wait(1);
        // Item 2 is equipped by a direct call, not a click.
        run.Logic._Shop._Items[2].EquipItem();
        run.PlayRound();
        int slices = run.Logic._PersistentData._Slices;

        // After Restart, music stays off in the data, the checkbox and the volume. The best score
        // is the larger of 12 and the round's slices, and the equipped item still shows.
        run.Restart();
        var data = run.Logic._PersistentData;
        Assert.False(data._Music);
        Assert.False(run.Logic._MusicCheckBox._Checked);
        Assert.Equal(0f, AudioController.GetCategoryVolume("MUSIC"));
        Assert.Equal(System.Math.Max(12, slices), data._BestScore);
        Assert.Equal(slices, data._Slices);
        // With Version 1 already saved, no version update is flagged.
        Assert.False(data._VersionUpdate);
        Assert.True(run.Logic._Shop._Items[2]._Objects[0].activeSelf);
    }

    [Fact]
    public void ItemNotification_AnnouncesAnItemOnAFirstInstall_EquipsIt_AndHidesAfterItsTime()
    {
        using var run = new Run(intro: false);
        // These prefs have no Version key, unlike the other tests' prefs, and the scene built from
        // them shows the item notification.
        run.Prefs("{\"BestScore\": 12}");
        run.Player = new Play.Player(Play.Scene.Build(run.Server.Url));
        var notification = run.Logic._Notification;
        Assert.True(notification.gameObject.activeSelf);
        Assert.Contains("headband", notification._Text._TextMesh.text);

        run.Player.Wait(1);
        run.Click("NotificationEquipButton");
        Assert.Equal(1, PlayerPrefs.GetInt("item.headband"));
        // After the equip click the notification hides itself within two seconds.
        Assert.True(run.WaitUntil(() => !notification.gameObject.activeSelf, 2));
    }

    [Fact]
    public void FaceKeys_PlayWinkPopsAndMumble_AndTheMenuIdlesByItself()
    {
        using var run = new Run();
        var face = run.Logic._Guy._Face;
        float eye = face._EyeLeft._Height, left = face._EyeLeft._Width, right = face._EyeRight._Width;
        Quaternion mustache = face._MustacheLeft.localRotation;
        // With no key pressed, the menu idle changes an eye or the mustache within ten seconds.
        Assert.True(run.WaitUntil(() => face._EyeLeft._Height != eye || face._EyeLeft._Width != left || face._EyeRight._Width != right
            || face._MustacheLeft.localRotation.w != mustache.w, 10));

        // The idle is switched off so each key's effect shows on its own. The one-second waits let
        // each earlier animation play out.
        face.SetIdle(false);
        run.Player.Wait(1);
        run.Player.Key(KeyCode.Alpha1);
        Assert.NotEqual(eye, face._EyeLeft._Height);
        run.Player.Wait(1);
        run.Player.Key(KeyCode.Alpha3);
        Assert.NotEqual(left, face._EyeLeft._Width);
        // Key 3 changes the left eye's width only. Key 4 changes the right eye and key 2 changes
        // both.
        Assert.Equal(right, face._EyeRight._Width);
        run.Player.Wait(1);
        run.Player.Key(KeyCode.Alpha4);
        Assert.NotEqual(right, face._EyeRight._Width);
        run.Player.Wait(1);
        run.Player.Key(KeyCode.Alpha2);
        Assert.NotEqual(left, face._EyeLeft._Width);
        Assert.NotEqual(right, face._EyeRight._Width);
        run.Player.Wait(1);
        run.Player.Key(KeyCode.Alpha5);
        Assert.NotEqual(mustache.w, face._MustacheLeft.localRotation.w);
    }

    [Fact]
    public void Ads_BadgeInMenuOnly_VideoGroupMutesWhileAVideoPlays_AndAnalyticsAreSent()
    {
        using var run = new Run(intro: false);
        // These prefs are written before Start, so the intro reads them. The server's FirstAd
        // matches the saved ConfigFirstAd.
        run.Prefs("{\"Version\": 1, \"AB_000_Advertising\": 0, \"ConfigFirstAd\": 1, \"AdAttempts\": 0}");
        run.Server.FirstAd = 1;
        run.Start();
        Assert.True(Adligator.Badge.shown);

        run.StartRound();
        // The badge hides during a round and shows again back in the menu.
        Assert.False(Adligator.Badge.shown);
        run.CutUntilOver();
        int mark = run.Mark();
        run.BackToMenu();
        string log = run.LogSince(mark);
        // Global volume drops to 0 before it returns to 1 around the rewarded video. The log is
        // passed as the failure message.
        Assert.True(log.IndexOf("global volume 0 ") < log.IndexOf("global volume 1 "), log);
        Assert.Contains("show rewarded video", log);
        Assert.Contains("event Player:GameOver", run.Log);
        // No ABTest entry is logged at any point in the run.
        Assert.DoesNotContain("ABTest", run.Log);
        Assert.True(Adligator.Badge.shown);
    }

    [Fact]
    public void AdligatorExample_ButtonsStartShowAndHideTheBadge_AndALRotateTurns()
    {
        using var run = new Run(intro: false);
        // A separate example scene. Its buttons are hit at fixed screen positions, from top to
        // bottom.
        var player = new Play.Player(Play.Scene.BuildAdligatorExample());
        player.ClickAt(new Vector3(250, 1230));
        // The first button starts the badge with the app id.
        Assert.Equal("YOUR_ADLIGATOR_APP_ID", Adligator.Badge.appId);
        player.ClickAt(new Vector3(250, 1080));
        Assert.Equal((true, Adligator.BadgeSize.Big, Adligator.DisplayCorner.TopLeft), (Adligator.Badge.shown, Adligator.Badge.size, Adligator.Badge.corner));
        player.ClickAt(new Vector3(250, 930));
        Assert.Equal((true, Adligator.BadgeSize.Small), (Adligator.Badge.shown, Adligator.Badge.size));
        player.ClickAt(new Vector3(250, 780));
        Assert.False(Adligator.Badge.shown);

        var cube = GameObject.Find("Cube").transform;
        Quaternion before = cube.localRotation;
        player.Wait(0.5f);
        // Half a second of frames turns the cube, so its rotation differs from before.
        Assert.NotEqual(before.w, cube.localRotation.w);
    }
}
