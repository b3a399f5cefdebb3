/*
 * Tests standalone parts in small scenes built with Kit. Each part's fields are set by hand, and
 * frames step at 1/60 second, so 30 frames are half a second. Parts that need the game's scene run
 * inside the full game through Run instead, and those checks wait in seconds. Several tests call
 * methods that are only public entry points, such as AnimateBack, Stop and the dialogs with a
 * given button count.
 */
using System.IO;
using Newtonsoft.Json.Utilities;
using UnityEngine;
using Xunit;

/// <summary>The other parts a scene can use, and the public calls the game itself does not make.</summary>
public class PartsTests
{
    [Fact]
    public void Rotator_FlipsToTheBackAndToTheFront_ShowingTheSideThatFaces()
    {
        using var kit = new Kit();
        var card = kit.Add("Card", 0, 0).AddComponent<CRotator>();
        card._Front = kit.Add("Front", 0, 0, card.transform);
        card._Back = kit.Add("Back", 0, 0, card.transform);
        card._RotationTime = 1;
        // The curve goes from 1 to 0 and back to 1 over the one-second rotation. It drives the
        // card's x scale, so the card narrows to nothing at the half and widens again.
        card._RotationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0), new Keyframe(1, 1));
        kit.Start();
        card.SetFront();
        Assert.Equal((true, false, 0f), (card._Front.activeSelf, card._Back.activeSelf, card.transform.localScale.x));

        card.RotateToBack();
        Kit.Frames(20);
        // Twenty frames, a third of a second, leave the scale strictly between 0 and 1, mid-flip.
        Assert.InRange(card.transform.localScale.x, 0.01f, 0.99f);
        Kit.Frames(15);
        // Thirty-five frames in total pass the 0.5 swap point, so the back shows and the front is
        // hidden.
        Assert.True(card.IsRotatedToBack());
        Assert.Equal((false, true), (card._Front.activeSelf, card._Back.activeSelf));

        card.RotateToFront();
        // Thirty-one frames are just over half a second, enough to pass the swap point back to the
        // front.
        Kit.Frames(31);
        Assert.True(card.IsRotatedToFront());
        Assert.True(card._Front.activeSelf);
        card.Rotate();
        Kit.Frames(30);
        Assert.True(card._Back.activeSelf);
        card.Stop();
    }

    [Fact]
    public void Scale_SwingsTowardsTheHalvedBalance_KeepsThePansLevel_AndReddensPastFifteenDegrees()
    {
        using var kit = new Kit();
        var scale = kit.Add("Scale", 0, 0).AddComponent<CScale>();
        scale._Damping = 5;
        // _AngleRatio turns balance into beam degrees. A settled balance of 0.325 gives 19.5
        // degrees.
        scale._AngleRatio = 60;
        scale._PointerBody = kit.Sprite<FUISprite>("Pointer", 0, 0);
        scale._ShoulderPivot = kit.Add("Beam", 0, 0, scale.transform).transform;
        scale._LeftPivot = kit.Add("LeftPan", -50, 0, scale._ShoulderPivot).transform;
        scale._RightPivot = kit.Add("RightPan", 50, 0, scale._ShoulderPivot).transform;
        kit.Start();

        scale.AddBalance(0.3f);
        // A balance of 0.3 alone keeps the pointer white. Adding 0.5 reddens it at once, before
        // any frame.
        Assert.Equal(Color.white, scale._PointerBody._Color);
        scale.AddBalance(0.5f);
        Assert.Equal(Color.red, scale._PointerBody._Color);
        Kit.Frames(120);
        // After 120 frames, two seconds, _Balance rests near 0.325 and IsOver is true.
        Assert.Equal(0.325f, scale._Balance, 2);
        Assert.True(scale.IsOver());
        // The beam's right vector dips by sin(0.325 × 60°) = sin(19.5°), so the beam tilts by
        // balance times _AngleRatio.
        Assert.Equal(-Mathf.Sin(0.325f * 60 * Mathf.Deg2Rad), (scale._ShoulderPivot.localRotation * Vector3.right).y, 2);
        // The pan's world right vector stays level, so the pans turn against the beam.
        Assert.Equal(0f, (scale._LeftPivot.rotation * Vector3.right).y, 3);

        scale.Reset();
        // Reset clears the over state and sets the pointer back to white.
        Assert.False(scale.IsOver());
        Assert.Equal(Color.white, scale._PointerBody._Color);
    }

    [Fact]
    public void HandAnimation_PulsesItsScalesWhileAnimated_AndFadesItsSprites()
    {
        using var kit = new Kit();
        var hand = kit.Add("Hand", 0, 0).AddComponent<CHandAnimation>();
        hand._Hand = kit.Add("HandImage", 0, 0, hand.transform).transform;
        hand._Rays = kit.Add("Rays", 0, 0, hand.transform).transform;
        hand._Sprites.Add(kit.Sprite<FUISprite>("HandSprite", 0, 0, parent: hand._Hand));
        // Both curves peak at 0.5 of the one-second _ScaleTime.
        hand._HandScaleAnimation = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 1.5f), new Keyframe(1, 1));
        hand._RaysScaleAnimation = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 2), new Keyframe(1, 1));
        hand._ScaleTime = 1;
        hand._FadeTime = 0.2f;
        kit.Start();

        hand.SetAnimation(true);
        Kit.Frames(30);
        // Thirty frames reach that peak, so the hand scale is near 1.5 and the rays near 2.
        Assert.InRange(hand._Hand.localScale.x, 1.4f, 1.5f);
        Assert.InRange(hand._Rays.localScale.x, 1.8f, 2f);
        hand.SetAnimation(false);
        Vector3 held = hand._Hand.localScale;
        Kit.Frames(10);
        // Switching the animation off holds the scale where it is rather than snapping it back.
        Assert.Equal(held, hand._Hand.localScale);

        hand.StartCoroutine(hand.Fade(false));
        Kit.Frames(15);
        // The fade takes _FadeTime, 0.2 seconds. Fifteen frames, 0.25 seconds, leave the sprite at
        // alpha 0.
        Assert.Equal(0f, hand._Sprites[0]._Color.a);
    }

    [Fact]
    public void ObjectPool_StartUp_HidesThePool_AndGivesNoPoolToAnUntypedPrefab()
    {
        using var kit = new Kit();
        var pool = kit.Add("Pool", 0, 0).AddComponent<CObjectPool>();
        // A poolable prefab whose type is never set.
        pool._Prefabs.Add(kit.Add("Untyped", 0, 0).AddComponent<CPoolableObject>());
        kit.Start();
        var log = new StringWriter();
        var previous = System.Console.Out;
        // Console output is captured to read the pool's warning, and restored in finally.
        System.Console.SetOut(log);
        try { pool.Init(); }
        finally { System.Console.SetOut(previous); }

        Assert.False(pool.gameObject.activeSelf);
        Assert.Contains("Missing type for prefab \"Untyped\"", log.ToString());
        // Init deactivates the pool object, warns about the untyped prefab and leaves no pool for
        // DEFAULT, so Spawn throws.
        Assert.Throws<System.NullReferenceException>(() => pool.Spawn(EPooledObjectType.DEFAULT));
    }

    [Fact]
    public void ThreadSafeStore_MakesEachValueOnce_AndKeepsIt()
    {
        int made = 0;
        // The factory counts its calls. Asking for "a" twice must call it only once.
        var store = new ThreadSafeStore<string, string>(key => { made++; return key.ToUpper(); });
        Assert.Equal("A", store.Get("a"));
        Assert.Equal("B", store.Get("b"));
        Assert.Equal("A", store.Get("a"));
        Assert.Equal(2, made);
        // A null factory is rejected when the store is built.
        Assert.Throws<System.ArgumentNullException>(() => new ThreadSafeStore<string, string>(null));
    }

    [Fact]
    public void GuyShadow_FollowsTheBodyAlongX()
    {
        using var run = new Run();
        var shadow = Object.FindObjectsOfType<CGuyShadow>()[0].transform;
        run.Logic._Guy._FlyRightPose.Animate();
        run.Player.Wait(1);
        // After the pose, the shadow sits 8 units right of the body and stays at y -480.
        Assert.Equal(run.Logic._Guy._Body.position.x + 8, shadow.position.x, 3);
        Assert.Equal(-480f, shadow.position.y, 3);
    }

    [Fact]
    public void PopUp_PausesTimeUntilAButtonAnswers_AndTheDialogsShowTheirButtons()
    {
        using var run = new Run();
        var etcetera = run.Logic._Etcetera;
        etcetera.ShowPopUp("Hi", "Paused", "OK", true);
        float time = Time.time;
        run.Player.Wait(0.5f);
        // A pausing pop-up freezes Time.time through half a second of frames.
        Assert.Equal(time, Time.time);
        // Answering through the player's command lets time run again.
        run.Player.Command("answer OK");
        run.Player.Wait(0.5f);
        Assert.True(Time.time > time);

        etcetera.ShowDialog("Two", "Buttons", "Yes", "No");
        etcetera.ShowDialog("Three", "Buttons", new[] { "A", "B", "C" });
        etcetera.ShowDialog("One", "Button", new[] { "Only" });
        etcetera.AskForProgressReset();
        Assert.Contains("[dialog] Two: Buttons [Yes] [No]", run.Log);
        Assert.Contains("[dialog] Three: Buttons [A] [B]", run.Log);
        // The three-button dialog logs its first two buttons and a not-supported message.
        Assert.Contains("Dialog with 3 buttons not supported!", run.Log);
        Assert.Contains("[dialog] One: Button [Only]", run.Log);
        // AskForProgressReset shows a two-button confirmation.
        Assert.Contains("[Reset now!] [Cancel]", run.Log);
    }

    [Fact]
    public void TakeScreenshot_WritesTheFileAtTheEndOfTheFrame_AndRaisesItsEvent()
    {
        using var run = new Run();
        string path = null;
        run.Logic._Screenshot._OnScreenshot += p => path = p;
        run.Logic._Screenshot.TakeScreenshot();
        // The file is written only when the frame ends, so the event has not fired yet. One frame
        // later it fires with the data-directory path.
        Assert.Null(path);
        run.Player.Frames(1);
        Assert.Equal(Path.Combine(run.DataDir, "screenshot.jpg"), path);
        Assert.True(File.Exists(path));
        // The captured texture is as wide as the screen.
        Assert.Equal(Screen.width, run.Logic._Screenshot.GetTexture().width);
    }

    [Fact]
    public void PurchaseNonConsumable_IsUnpaid_SoNothingIsBought()
    {
        using var run = new Run();
        bool bought = false;
        run.Logic._InApps._OnProductBought += product => bought = true;
        run.Logic._InApps.PurchaseNonConsumable(CInApps.EProduct.RemoveAds);
        // The store stub answers unpaid, so _OnProductBought never fires and the failure is
        // logged.
        Assert.False(bought);
        Assert.Contains("non-consumable purchase cz.garnezo.mrmuscle.removeads: unpaid", run.Log);
        Assert.Contains("buy item (RemoveAds) failed! - unpaid", run.Log);
    }

    [Fact]
    public void PoseAnimateBack_ReturnsToWhereThePoseWasSetFrom()
    {
        using var run = new Run();
        var guy = run.Logic._Guy;
        guy._IdleAnimation.KillAnimation();
        guy._IdleAnimation.StopAnimationNow();
        run.Player.Wait(0.5f);
        Vector3 rest = guy._Body.position;

        guy._FlyLeftPose.Set();
        // Set jumps straight to the pose, and AnimateBack then returns the body to where it was
        // before the Set.
        Assert.Equal(guy._FlyLeftPose._Body.position, guy._Body.position);
        guy._FlyLeftPose.AnimateBack();
        run.Player.Wait(0.6f);
        Assert.True((guy._Body.position - rest).magnitude < 0.01f);

        guy._IdleAnimation.Set();
        // The idle animation goes back the same way.
        guy._IdleAnimation.AnimateBack();
        run.Player.Wait(0.6f);
        Assert.True((guy._Body.position - rest).magnitude < 0.01f);
    }

    [Fact]
    public void LogoAnimateFlight_FliesTheLogoAlongItsCurve()
    {
        using var run = new Run();
        var logo = run.Logic._LogoText;
        logo.StartCoroutine(logo.AnimateFlight());
        // Right after the coroutine starts, the logo is near y 790. After 0.6 seconds it ends at
        // 420.
        Assert.InRange(logo._Logo.transform.position.y, 780f, 800f);
        run.Player.Wait(0.6f);
        Assert.Equal(420f, logo._Logo.transform.position.y, 3);
    }
}
