/*
 * Drives the game's own components through the engine's frame loop. Run builds the scene, and
 * Player.Wait or Frames moves time forward before each check of position, alpha, collider,
 * activity or parent. StillGuy is the shared setup for the pose tests: it calms the lifter first,
 * so a pose starts from rest. The pose tests link poses through _NextPose to check where a chain
 * ends and that killing the first pose stops the rest. The other tests cover the fading back
 * button, cloned leaderboard rows and the settings string widget.
 */
using UnityEngine;
using Xunit;

/// <summary>What the game's components need from the engine's player loop, through those components.</summary>
public class EngineLoopTests
{
    /// <summary>The menu with the idle motion stopped, so only the pose under test moves the lifter.</summary>
    static Run StillGuy()
    {
        var run = new Run();
        // Both idle calls are made and then half a second passes, so the later position checks,
        // with their 0.01 tolerance, see the body at rest rather than mid-sway.
        run.Logic._Guy._IdleAnimation.KillAnimation();
        run.Logic._Guy._IdleAnimation.StopAnimationNow();
        run.Player.Wait(0.5f);
        return run;
    }

    [Fact]
    public void PoseChain_RunsThePose_ThenItsNextPose_AndEndsOnTheNextPosesTargets()
    {
        using var run = StillGuy();
        var guy = run.Logic._Guy;
        // With this link, one Animate call plays both poses in turn. The link stays on the
        // component for the rest of the test.
        guy._JumpUpPose._NextPose = guy._FlyLeftPose;

        guy._JumpUpPose.Animate();
        // The first pose must bring the body onto its own target within 0.6 seconds. WaitUntil
        // returns false on timeout, which fails the assert instead of hanging the test.
        Assert.True(run.WaitUntil(() => (guy._Body.position - guy._JumpUpPose._Body.position).magnitude < 0.01f, 0.6f));
        // Another half second lets the chained pose finish. By then both the body and the left
        // arm's IK target sit on the fly-left pose's targets.
        run.Player.Wait(0.5f);
        Assert.True((guy._Body.position - guy._FlyLeftPose._Body.position).magnitude < 0.01f);
        Assert.True((guy._ShoulderLeftIK._Target.position - guy._FlyLeftPose._ArmLeft.position).magnitude < 0.01f);
    }

    [Fact]
    public void KillAnimation_StopsARunningPoseWhereItIs_AndTheRestOfItsChain()
    {
        using var run = StillGuy();
        var guy = run.Logic._Guy;
        guy._FlyRightPose.Animate();
        // After 0.1 seconds the body is still far from the fly-right target, as the 50-unit check
        // below confirms.
        run.Player.Wait(0.1f);
        guy._FlyRightPose.KillAnimation();
        Vector3 stopped = guy._Body.position;

        run.Player.Wait(0.6f);
        // Exact equality after 0.6 more seconds shows that nothing keeps moving the body once the
        // pose is killed.
        Assert.Equal(stopped, guy._Body.position);
        Assert.True((stopped - guy._FlyRightPose._Body.position).magnitude > 50f);

        // Killing the first pose of a chain of three stops the third pose too.
        guy._JumpUpPose._NextPose = guy._FlyLeftPose;
        guy._FlyLeftPose._NextPose = guy._FlyRightPose;
        guy._JumpUpPose.Animate();
        // After 0.9 seconds only the first pose is killed. The body then stays still and more than
        // 50 units from the third pose's target, so the kill reached the poses later in the chain.
        run.Player.Wait(0.9f);
        guy._JumpUpPose.KillAnimation();
        stopped = guy._Body.position;
        run.Player.Wait(0.6f);
        Assert.Equal(stopped, guy._Body.position);
        Assert.True((stopped - guy._FlyRightPose._Body.position).magnitude > 50f);
    }

    [Fact]
    public void FadeableButton_FadesOverItsTime_ThenDisablesItself()
    {
        using var run = new Run();
        var back = run.Logic._BackButton;
        // The back button starts with its sprite inactive, before any fade.
        Assert.False(back._Sprite.gameObject.activeSelf);

        // FadeIn enables the component, which runs the fade frame by frame. At 0.1 seconds the
        // alpha must be partway, between 0.2 and 0.8.
        back.FadeIn();
        Assert.True(back.enabled);
        run.Player.Wait(0.1f);
        Assert.InRange(back._Sprite._Color.a, 0.2f, 0.8f);
        run.Player.Wait(0.2f);
        // After 0.3 seconds in total the fade is over. The component has disabled itself, alpha is
        // exactly 1, and the collider is on so the button takes clicks.
        Assert.False(back.enabled);
        Assert.Equal(1f, back._Sprite._Color.a);
        Assert.True(back.GetComponent<Collider2D>().enabled);

        back.FadeOut();
        // FadeOut turns the collider off at once, before any frame passes, so a fading button
        // cannot be clicked.
        Assert.False(back.GetComponent<Collider2D>().enabled);
        run.Player.Wait(0.3f);
        Assert.False(back.enabled);
        Assert.False(back._Label.gameObject.activeSelf);
    }

    [Fact]
    public void LeaderboardRow_IsAClone_WritingIntoItsOwnChildren_NotThePrefabs()
    {
        using var run = new Run();
        var board = run.Logic._Leaderboards._Leaderboard;
        var prefab = board._RowPrefab.GetComponent<CLeaderboardRow>();

        board.AddRow(1, "Ann", 5, false);
        // This row is flagged as the player's own, so its name shows as "You" and not as the name
        // passed in.
        board.AddRow(2, "Player", 3, true);
        var ann = board._Rows[0];
        Assert.NotSame(prefab, ann);
        Assert.Same(ann.transform, ann._Name.transform.parent);
        Assert.Equal("Ann", ann._Name.text);
        // The prefab's name stays empty, so AddRow wrote into the clone's children and not into
        // the prefab.
        Assert.Equal("", prefab._Name.text);
        Assert.Equal("You", board._Rows[1]._Name.text);
        // Rows stack downward: the second row sits one _RowHeight below the first.
        Assert.Equal(-board._RowHeight, board._Rows[1].transform.localPosition.y);
        Assert.Same(board._ItemsHandle.transform, ann.transform.parent);

        board.Clear();
        // Destroyed objects go away only at the end of a frame. One frame must pass before the
        // child count reaches zero and the row compares equal to null through the engine's
        // overloaded ==.
        run.Player.Frames(1);
        Assert.Equal(0, board._ItemsHandle.transform.childCount);
        Assert.True(ann == null);
    }

    [Fact]
    public void StringAnimation_DropsTheWidgetDownTheString_AndPullsItBackUp()
    {
        using var run = new Run();
        var settings = run.Logic._Settings;
        var sound = settings._SoundString;
        var widget = sound._Widget;

        settings.Show();
        run.Player.Wait(0.3f);
        // 0.3 seconds after Show, the widget is between its rest height and the bottom, still
        // travelling.
        Assert.InRange(widget.transform.localPosition.y, -500f, -1f);
        run.Player.Wait(0.5f);
        // After 0.8 seconds the widget has settled at -420. The string's height matches that drop,
        // 420, to one decimal place.
        Assert.Equal(-420f, widget.transform.localPosition.y, 1);
        Assert.Equal(420f, sound._String._Height, 1);
        Assert.True(widget.GetComponent<Collider2D>().enabled);

        settings.Hide();
        // Hide disables the widget's collider at once, before the widget starts back up.
        Assert.False(widget.GetComponent<Collider2D>().enabled);
        run.Player.Wait(0.5f);
        Assert.Equal(0f, widget.transform.localPosition.y, 1);
        Assert.Equal(0f, sound._String._Height, 1);
    }
}
