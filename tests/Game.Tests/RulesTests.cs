/*
 * Checks single game rules without starting the whole game: a brick outline's area balance, BSON
 * server replies read into data objects, the two-bone IK and look-at solvers, barbell growth,
 * label clamping and wrapping, and preferences saved across versions. Tests that touch the engine
 * call Fresh first, which resets EngineLoop onto a new, uniquely named temporary folder so saved
 * keys from one test can't reach another. Frames then steps the loop so components run their
 * per-frame work, and Obj builds the small object trees the rigs and widgets hang from.
 */
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: shapes, server replies, the rig, labels and saved data.</summary>
public class RulesTests
{
    /// <summary>A fresh engine with an empty scene and its own data folder.</summary>
    static void Fresh() => EngineLoop.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));

    /// <summary>
    /// Steps the loop count times with a fixed 1/60 s delta, so results don't depend on how fast
    /// the machine runs.
    /// </summary>
    static void Frames(int count) { for (int i = 0; i < count; i++) EngineLoop.Frame(1f / 60f); }

    static GameObject Obj(string name, Transform parent, float x, float y)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    [Fact]
    public void BrickShape_BalanceIsTheShareOfAreaLeftOfTheCut()
    {
        // Vertices come as top/bottom pairs along x; this is a 10 by 1 rectangle, so a cut at x =
        // 5 leaves 5 of 10 area units on the left (0.5) and one at 2.5 leaves 2.5 (0.25).
        var rectangle = new CBrick.CBrickShape { _Vertices = new[] { new Vector3(0, 1), new Vector3(0, 0), new Vector3(10, 1), new Vector3(10, 0) } };
        Assert.Equal(0.5f, rectangle.GetBalance(5), 4);
        Assert.Equal(0.25f, rectangle.GetBalance(2.5f), 4);

        // Height falls from 2 at x = 0 to 1 at x = 10, a total area of (2 + 1) / 2 × 10 = 15; at x
        // = 5 the height is 1.5, so the left part holds (2 + 1.5) / 2 × 5 = 8.75.
        var wedge = new CBrick.CBrickShape { _Vertices = new[] { new Vector3(0, 2), new Vector3(0, 0), new Vector3(10, 1), new Vector3(10, 0) } };
        Assert.Equal(8.75f / 15f, wedge.GetBalance(5), 4);

        // Three pairs give two segments, 0–4 and 4–10, each 1 high; the cut at 7 falls in the
        // second, so the left area is 4 + 3 = 7 of 10, which checks that whole segments before the
        // cut are summed.
        var twoParts = new CBrick.CBrickShape { _Vertices = new[] { new Vector3(0, 1), new Vector3(0, 0), new Vector3(4, 1), new Vector3(4, 0), new Vector3(10, 1), new Vector3(10, 0) } };
        Assert.Equal(0.7f, twoParts.GetBalance(7), 4);
    }

    /// <summary>
    /// Wraps data in a reply envelope with status 200 and round-trips it through BSON, so GetLong
    /// and GetObject work on BSON-decoded values.
    /// </summary>
    static Hashtable Reply(object data)
    {
        var stream = new MemoryStream();
        using (var writer = new BsonWriter(stream)) new JsonSerializer().Serialize(writer, new { status = 200, data });
        using var reader = new BsonReader(new MemoryStream(stream.ToArray()));
        return new JsonSerializer().Deserialize<Hashtable>(reader);
    }

    [Fact]
    public void BackendReplies_BecomeDataObjects_WithNestedLists_NullObjects_AndMissingKeysAsDefaults()
    {
        var results = Reply(new
        {
            week = 51,
            currentWeek = new[] { new { playerUUID = "me", playerName = "Ann", score = 7, playTime = new DateTime(2026, 12, 14) } },
            lastWeek = (object)null,
        });
        Assert.Equal(200, results.GetLong("status"));
        var current = results.GetObject<CCurrentResultsDataObject>("data");
        Assert.Equal(51, current.week);
        // firstRank is absent from the reply, so the object keeps its default of 0.
        Assert.Equal(0, current.firstRank);
        Assert.Equal("Ann", Assert.Single(current.currentWeek).playerName);
        Assert.Equal(7, current.currentWeek[0].score);
        Assert.Null(current.currentWeek[0].platform);
        // An explicit null in the reply gives a null nested object, not an empty one.
        Assert.Null(current.lastWeek);

        var hof = Reply(new { hof = new[] { new { playerName = "Bob", wins = 2 } }, player = new { playerName = "Bob" } }).GetObject<CHofDataObject>("data");
        Assert.Equal(2, hof.hof[0].wins);
        Assert.Equal(0, hof.hof[0].best);
        Assert.Null(hof.hof[0].playerUUID);
        Assert.Equal("Bob", hof.player.playerName);
        Assert.Equal(0, hof.player.rank);
        Assert.Null(results.GetObject<CHofDataObject>("missing"));
        // When the data lacks the hof key, the list comes back empty rather than null.
        Assert.Empty(Reply(new { other = 1 }).GetObject<CHofDataObject>("data").hof);
    }

    [Fact]
    public void SimplestIK_PutsTheEndOnAReachableTarget_StretchesTowardsOneOutOfReach_AndKeepsTheRestRotations()
    {
        Fresh();
        var root = new GameObject("Rig").transform;
        var start = Obj("Start", root, 0, 0).transform;
        var joint = Obj("Joint", start, 0, -3).transform;
        var end = Obj("End", joint, 0, -4).transform;
        // The target is √(4² + 3²) = 5 from the start, inside the reach of 3 + 4 and beyond their
        // difference of 1, so the chain can touch it exactly as a 3-4-5 triangle.
        var target = Obj("Target", root, 4, -3).transform;
        var ik = start.gameObject.AddComponent<CSimplestIK>();
        ik._Start = start; ik._Joint = joint; ik._End = end; ik._Target = target;

        Frames(3);
        Assert.True((end.position - target.position).magnitude < 0.01f, end.position.ToString());
        Assert.Equal(3f, (joint.position - start.position).magnitude, 3);

        // Now 10 away, past the 7-unit reach, so the chain straightens towards it and the end
        // stops 3 + 4 = 7 along that line, at (0, 7).
        target.position = new Vector3(0, 10, 0);
        Frames(3);
        Assert.True((end.position - new Vector3(0, 7, 0)).magnitude < 0.01f, end.position.ToString());

        // Bones turned at rest, and a target so near that the angle at the start is obtuse.
        var turned = Obj("Turned", root, 20, 0).transform;
        turned.rotation = Quaternion.AngleAxis(90, Vector3.forward);
        var knee = Obj("Knee", turned, 3, 0).transform;
        var foot = Obj("Foot", knee, 4, 0).transform;
        var lookAt = Obj("LookAt", root, 40, 0).transform;
        lookAt.rotation = Quaternion.AngleAxis(30, Vector3.forward);
        var tip = Obj("Tip", lookAt, 0, -4).transform;
        var leg = turned.gameObject.AddComponent<CSimplestIK>();
        // The leg target is 2 from the start; by the law of cosines the angle at the start has
        // cosine (3² + 2² − 4²) / (2 × 3 × 2) = −0.25, so it is obtuse.
        leg._Start = turned; leg._Joint = knee; leg._End = foot; leg._Target = Obj("LegTarget", root, 22, 0).transform;
        var look = lookAt.gameObject.AddComponent<CBoneLookAt>();
        look._Joint = lookAt; look._End = tip; look._Target = Obj("LookTarget", root, 0, 0).transform;
        look._Target.position = tip.position;
        Frames(3);
        Assert.True((foot.position - new Vector3(22, 0, 0)).magnitude < 0.01f, foot.position.ToString());
        Assert.Equal(4f, (foot.position - knee.position).magnitude, 3);
        Assert.True((tip.position - look._Target.position).magnitude < 0.01f, tip.position.ToString());

        // Nearer than the bones' length difference, the leg folds towards the target.
        leg._Target.position = new Vector3(20.5f, 0, 0);
        // 0.5 from the start is nearer than 4 − 3 = 1, so the folded leg leaves the foot 1 unit
        // from the start in the target's direction, at (21, 0).
        Frames(3);
        Assert.True((foot.position - new Vector3(21, 0, 0)).magnitude < 0.01f, foot.position.ToString());
    }

    [Fact]
    public void Barbell_GrowsWithTheBricks_PushingEachWeightOutFromItsOwnPlace()
    {
        Fresh();
        var barbell = new GameObject("Barbell").AddComponent<CBarbell>();
        barbell._LeftWeight = Obj("Left", barbell.transform, -100, 5).AddComponent<FUISprite>();
        barbell._RightWeight = Obj("Right", barbell.transform, 100, 15).AddComponent<FUISprite>();
        barbell._MinSize = 40; barbell._MaxSize = 120; barbell._BricksForMaxSize = 10;
        barbell.Init();

        // Halfway to BricksForMaxSize: 40 + (120 − 40) × 5 / 10 = 80, so each weight grows by 40
        // and moves out by half of that, 20, from where it stood at Init, keeping its y.
        barbell.SetSize(5);
        Assert.Equal(80f, barbell._LeftWeight._Width);
        Assert.Equal(new Vector3(-120, 5, 0), barbell._LeftWeight.transform.localPosition);
        Assert.Equal(new Vector3(120, 15, 0), barbell._RightWeight.transform.localPosition);

        barbell.SetSize(50);
        Assert.Equal(120f, barbell._RightWeight._Height);
        barbell.Reset();
        Assert.Equal(new Vector3(100, 15, 0), barbell._RightWeight.transform.localPosition);
    }

    static FUILabel Label(FUILabel.EMode mode, float width, string text)
    {
        var label = new GameObject("Label").AddComponent<FUILabel>();
        label._TextMesh = label.gameObject.AddComponent<TextMesh>();
        label._TextMesh.font = new Font("Test");
        label._Mode = mode;
        label._Width = width;
        label._Text = text;
        return label;
    }

    [Fact]
    public void Label_ClampsWithAnEllipsis_WrapsBetweenWords_AndLeavesShortTextAlone()
    {
        Fresh();
        new GameObject("_LabelMeasurement").AddComponent<FUILabelMeasurement>();
        // With the test font the expected texts match one width unit per character: width 5 fits
        // two letters plus the three-dot ellipsis, width 2 can't hold even the ellipsis and shows
        // nothing, and width 10 keeps all 8 letters.
        var clamped = Label(FUILabel.EMode.CLAMP, 5, "abcdefgh");
        var tooNarrow = Label(FUILabel.EMode.CLAMP, 2, "abcdefgh");
        var fits = Label(FUILabel.EMode.CLAMP, 10, "abcdefgh");
        // Wrapping breaks only between words: "aa bb" fills 5 exactly, "cc dddddd" would not fit
        // so cc stands alone, and the 6-letter word takes its own line though wider than 5.
        var wrapped = Label(FUILabel.EMode.WRAP, 5, "aa bb cc dddddd");
        Frames(1);

        Assert.Equal("ab...", clamped._TextMesh.text);
        Assert.Equal("", tooNarrow._TextMesh.text);
        Assert.Equal("abcdefgh", fits._TextMesh.text);
        Assert.Equal("aa bb\ncc\ndddddd", wrapped._TextMesh.text);
        Assert.Equal(3, wrapped.GetLineCount());
    }

    [Fact]
    public void PersistentData_SavesAndLoads_MarksAFirstInstall_AndAnUpgrade()
    {
        Fresh();
        var data = new GameObject("Data").AddComponent<CPersistentData>();
        data._CurrentVersion = 2;
        // The fresh folder holds no saved keys, so Init treats this as a first install: an update
        // from −1, the A/B flag unset and the first-ad setting at its default of 6.
        data.Init();
        Assert.True(data._VersionUpdate);
        Assert.Equal(-1, data._VersionUpdateFrom);
        Assert.Null(data._AB_000_Advertising);
        Assert.Equal(6, data._ConfigFirstAd);

        data._BestScore = 33; data._Music = false; data._AB_000_Advertising = true;
        data._TimeForAdd = new DateTime(2026, 12, 24, 18, 0, 0);
        data.Save();

        var again = new GameObject("Again").AddComponent<CPersistentData>();
        again._CurrentVersion = 2;
        again.Init();
        Assert.False(again._VersionUpdate);
        Assert.Equal(33, again._BestScore);
        Assert.False(again._Music);
        Assert.True(again._AB_000_Advertising);
        Assert.Equal(data._TimeForAdd, again._TimeForAdd);

        again._AB_000_Advertising = null;
        again.Save();
        Assert.False(PlayerPrefs.HasKey("AB_000_Advertising"));

        var upgraded = new GameObject("Upgraded").AddComponent<CPersistentData>();
        upgraded._CurrentVersion = 3;
        // Stored version 2 meets current version 3, so an update from 2 is flagged and the stored
        // version moves to 3.
        upgraded.Init();
        Assert.Equal((true, 2), (upgraded._VersionUpdate, upgraded._VersionUpdateFrom));
        Assert.Equal(3, PlayerPrefs.GetInt("Version"));
    }
}
