/*
 * Drives the UI toolkit through Kit, which places widgets, sprites and a camera in a fresh scene
 * and feeds pointer presses, moves, releases and touches to them. The first group checks input
 * routing: which widget a point reaches, how the button variants tint and when they click, drag
 * deltas, selection and finger locking. The second checks the meshes sprites build from the test
 * atlas and the maths of layouts, anchors and the camera; the last drags the scrollview and slide
 * switch. Receivers and test widgets record calls as strings, so assertions compare these
 * sequences.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The UI toolkit's components, as a scene places them and the engine runs them.</summary>
public class ToolkitTests
{
    /// <summary>
    /// Points an event handler at the receiver's object and a method name; the receiver then logs
    /// the call in lowercase, such as "clicked".
    /// </summary>
    static FUIEventHandler To(Receiver receiver, string method) => new FUIEventHandler { _Target = receiver.gameObject, _Method = method };

    // Input routing and buttons

    [Fact]
    public void Button_PressTintsIt_ReleaseOnItClicks_SlidingOffCancels_AndOnlyLayer31IsHit()
    {
        using var kit = new Kit();
        var receiver = kit.Receiver();
        var button = kit.Widget<FUIButton>("Button", 0, 0);
        button._Sprite = kit.Sprite<FUISprite>("ButtonSprite", 0, 0, parent: button.transform);
        button._OnClick = To(receiver, "Clicked");
        // This button sits on layer 0, so the click at (300, 0) below must not reach it; only
        // layer 31 takes input.
        var hidden = kit.Widget<FUIButton>("OtherLayer", 300, 0, layer: 0);
        hidden._OnClick = To(receiver, "Clicked");
        kit.Start();

        // Holding the press tints the sprite gray; releasing on the button clicks and restores
        // white.
        kit.Press(10, 10);
        Assert.True(button.IsPressed());
        Assert.Equal(Color.gray, button._Sprite._Color);
        kit.Release();
        Assert.Equal(Color.white, button._Sprite._Color);
        Assert.Equal(new[] { "clicked" }, receiver.Calls);

        kit.Press(10, 10);
        // Sliding the pointer off drops the pressed state, so the release that follows doesn't
        // click.
        kit.Move(200, 0);
        Assert.False(button.IsPressed());
        kit.Release();
        kit.Click(300, 0);
        Assert.Single(receiver.Calls);

        // A disabled button keeps the gray tint and ignores clicks.
        button.SetEnabled(false);
        Assert.Equal(Color.gray, button._Sprite._Color);
        kit.Click(0, 0);
        Assert.Single(receiver.Calls);
    }

    [Fact]
    public void Root_GivesTheNearestWidget_DragsInWorldUnits_SelectsSelectables_AndADraggingWidgetCancelsTheClick()
    {
        using var kit = new Kit();
        // Both widgets cover the origin; the front one has the lower z and is the one a press
        // there reaches.
        var back = kit.Widget<DragWidget>("Back", 0, 0, 200, 200, z: 10);
        var front = kit.Widget<DragWidget>("Front", 0, 0, 100, 100, z: -10);
        kit.Start();

        kit.Press(0, 0);
        kit.Move(30, 0);
        kit.Move(30, 20);
        kit.Release();
        // Moves arrive as deltas from the previous pointer position, (30, 0) then (0, 20), after
        // an initial zero drag; click and selection come before the drag ends.
        Assert.Equal(new[] { "drag 0 0", "start", "drag 30 0", "drag 0 20", "click", "select True", "end" }, front.Events);
        Assert.Empty(back.Events);

        // (90, 90) lies outside the 100 by 100 front widget but inside the back one, and clicking
        // elsewhere deselects the front.
        kit.Click(90, 90);
        Assert.Equal("select False", front.Events[7]);
        back.Events.Clear();
        // With DragCancelsClick set, even a 5-unit move turns the press into a drag with no click.
        back.DragCancelsClick = true;
        kit.Press(90, 90);
        kit.Move(95, 90);
        kit.Release();
        Assert.DoesNotContain("click", back.Events);
    }

    [Fact]
    public void ComplexButton_TintsEachElement_WithItsOwnColoursWhereItOverrides()
    {
        using var kit = new Kit();
        var receiver = kit.Receiver();
        var button = kit.Widget<FUIComplexButton>("Complex", 0, 0);
        var plain = kit.Sprite<FUISprite>("Plain", 0, 0, parent: button.transform);
        var own = kit.Sprite<FUISprite>("Own", 0, 0, parent: button.transform);
        button._Elements.Add(new FUIButtonElement { _Sprite = plain });
        // Only this element overrides, so a press tints the plain sprite the default gray and this
        // one its own red, and disabling uses its black.
        button._Elements.Add(new FUIButtonElement { _Sprite = own, _OverrideColors = true, _PressColor = Color.red, _DisabledColor = Color.black });
        button._OnClick = To(receiver, "Clicked");
        kit.Start();

        kit.Press(0, 0);
        Assert.Equal((Color.gray, Color.red), (plain._Color, own._Color));
        kit.Release();
        Assert.Equal(new[] { "clicked" }, receiver.Calls);
        button.SetEnabled(false);
        Assert.Equal((Color.gray, Color.black), (plain._Color, own._Color));
        // Disabling also turns off the collider, so input no longer reaches the button.
        Assert.False(button.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void FadeableButton_ExtraAlphaScales_DisablingOutlastsAFadeIn_AndFadeToColourBlends()
    {
        using var kit = new Kit();
        var button = kit.Widget<FUIFadeableButton>("Fadeable", 0, 0);
        button._Sprite = kit.Sprite<FUISprite>("FadeableSprite", 0, 0, parent: button.transform);
        button._FadeTime = 0.1f;
        kit.Start();

        // The extra alpha multiplies the faded-in alpha of 1, giving 0.5.
        button.FadeIn(true);
        button.SetExtraAlpha(0.5f);
        Assert.Equal(0.5f, button._Sprite._Color.a);
        button.SetEnabled(false);
        button.FadeOut(true);
        // A fade-in while disabled must not re-enable the collider; only SetEnabled(true) followed
        // by a fade-in does.
        button.FadeIn(true);
        Assert.False(button.GetComponent<Collider2D>().enabled);
        button.SetEnabled(true);
        button.FadeIn();
        Assert.True(button.GetComponent<Collider2D>().enabled);

        button.SetExtraAlpha(1);
        button._FadeToColor = true;
        button._FadeSpriteColor = Color.black;
        // With fade-to-colour on, alpha 0.5 blends the sprite halfway from black to white instead
        // of making it transparent, hence grey with alpha 1.
        button.SetAlpha(0.5f);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), button._Sprite._Color);
        Assert.False(button.enabled);
    }

    [Fact]
    public void Checkbox_TogglesAndSendsItsState_AndInRadioModeStaysChecked()
    {
        using var kit = new Kit();
        var receiver = kit.Receiver();
        var box = kit.Widget<FUICheckbox>("Box", 0, 0);
        box._Sprite = kit.Sprite<FUISprite>("Off", 0, 0, parent: box.transform);
        box._CheckSprite = kit.Sprite<FUISprite>("On", 0, 0, parent: box.transform);
        box._OnCheckedChanged = To(receiver, "Changed");
        kit.Start();

        // Each click toggles the box and swaps which sprite is shown.
        kit.Click(0, 0);
        Assert.True(box._CheckSprite.gameObject.activeSelf);
        Assert.False(box._Sprite.gameObject.activeSelf);
        kit.Click(0, 0);
        Assert.Equal(new[] { "changed True", "changed False" }, receiver.Calls);

        // The box is unchecked after two clicks; in radio mode the next click checks it and the
        // one after can't uncheck, so only one more call arrives.
        box._DisableUncheck = true;
        kit.Click(0, 0);
        kit.Click(0, 0);
        Assert.True(box._Checked);
        Assert.Equal(3, receiver.Calls.Count);
    }

    [Fact]
    public void Textbox_TypesThroughTheKeyboard_ShowsDefaultOrStars_ClampsToItsEnd_AndLosesFocusElsewhere()
    {
        using var kit = new Kit();
        var receiver = kit.Receiver();
        var box = kit.Widget<FUITextbox>("Textbox", 0, 0, 200, 60);
        box._Label = kit.Add("TextboxLabel", 0, 0, box.transform).AddComponent<TextMesh>();
        box._Label.text = "name";
        box._ClampSize = 5;
        box._FocusColor = Color.yellow;
        box._NormalColor = Color.white;
        box._OnFocus = To(receiver, "Focused");
        kit.Start();

        kit.Click(0, 0);
        Assert.Equal(Color.yellow, box._Label.color);
        TouchScreenKeyboard.current.text = "abcdefgh";
        Kit.Frames(1);
        Assert.Equal("abcdefgh", box.GetText());
        // The text is longer than ClampSize 5, so the label shows its last five characters while
        // GetText keeps all of it.
        Assert.Equal("defgh", box._Label.text);

        // Finishing the keyboard removes focus, sending a second call with False.
        TouchScreenKeyboard.current.done = true;
        Kit.Frames(1);
        Assert.Equal(new[] { "focused True", "focused False" }, receiver.Calls);

        box._Password = true;
        box.SetText("abc");
        // Password mode shows one star per character, and empty text falls back to the label's
        // starting text.
        Assert.Equal("***", box._Label.text);
        box.SetText("");
        Assert.Equal("name", box._Label.text);

        kit.Click(0, 0);
        // A click outside the textbox removes focus and restores the normal colour.
        kit.Click(300, 300);
        Assert.Equal("focused False", receiver.Calls.Last());
        Assert.Equal(Color.white, box._Label.color);

        // With no default text and an empty label, a typed value that is cleared shows nothing.
        var plain = kit.Widget<FUITextbox>("Plain", 0, 200, 200, 60);
        plain._Label = kit.Add("PlainLabel", 0, 0, plain.transform).AddComponent<TextMesh>();
        plain._ClampSize = 500;
        Kit.Frames(1);
        kit.Click(0, 200);
        TouchScreenKeyboard.current.text = "abc";
        TouchScreenKeyboard.current.done = true;
        Kit.Frames(1);
        // This label started empty, so clearing the typed text leaves it empty.
        plain.SetText("");
        Assert.Equal("", plain._Label.text);
    }

    [Fact]
    public void Multitouch_AButtonIsPressedAndTintedWhileATouchHoldsIt_AndALockingWidgetKeepsItsFingerUntilItLifts()
    {
        using var kit = new Kit();
        var button = kit.Widget<FUIMultitouchButton>("Multi", 0, 0);
        button._Sprite = kit.Sprite<FUISprite>("MultiSprite", 0, 0, parent: button.transform);
        kit.Start();

        kit.Touch(5, 5, TouchPhase.Began);
        // Began presses and tints, Stationary keeps it so, and Ended releases and restores white.
        Assert.Equal(Color.grey, button._Sprite._Color);
        kit.Touch(5, 5, TouchPhase.Stationary);
        Assert.Equal(Color.grey, button._Sprite._Color);
        kit.Touch(5, 5, TouchPhase.Ended);
        Assert.Equal(Color.white, button._Sprite._Color);
        Assert.False(button.IsPressed());

        // A touch that begins elsewhere leaves the button untinted.
        kit.Touch(200, 200, TouchPhase.Began);
        Assert.Equal(Color.white, button._Sprite._Color);

        // A widget that locks the finger gets its positions until it lifts; the game-layer widget
        // under it is not locked as well.
        var ui = kit.Widget<LockWidget>("Lock", 0, 300);
        var game = kit.Widget<LockWidget>("GameLock", 0, 300, layer: 0);
        kit.Touch(0, 300, TouchPhase.Began);
        kit.Touch(0, 300, TouchPhase.Stationary);
        kit.Touch(150, 300, TouchPhase.Moved);
        kit.Touch(150, 300, TouchPhase.Ended);
        // Only the layer-31 widget records the lock, two positions and the unlock; the layer-0
        // widget under the same point records nothing.
        Assert.Equal(new[] { "lock", "touch 0 300", "touch 150 300", "unlock" }, ui.Events);
        Assert.Empty(game.Events);
        Assert.Empty(EngineLoop.Exceptions);
    }

    // Drawing and layout

    [Fact]
    public void Sprites_BuildTheirMeshesFromTheAtlasSprite_ByAnchor()
    {
        using var kit = new Kit();
        var sprite = kit.Sprite<FUISprite>("Sprite", 0, 0);
        var exact = kit.Sprite<FUISprite>("PixelPerfect", 0, 0);
        exact._PixelPerfect = true;
        var sliced = kit.Sprite<FUISlicedSprite>("Sliced", 0, 0);
        sliced._Anchor = EAnchor.BOTTOM_LEFT;
        var solid = kit.Sprite<FUISolidSprite>("Solid", 0, 0);
        var cropped = kit.Sprite<FUICroppedSprite>("Cropped", 0, 0);
        cropped._Anchor = EAnchor.TOP_RIGHT;
        cropped._Left = 4;
        cropped._Bottom = 2;
        var plane = kit.Add("Plane", 0, 0).AddComponent<FUIPlane>();
        plane._Anchor = EAnchor.TOP;
        kit.Start();

        Mesh Of(Component c) => c.GetComponent<MeshFilter>().sharedMesh;
        // The test atlas sprite builds a 100 by 50 quad centred on the origin, with uv from 0.25
        // to 0.5 on both axes.
        Assert.Equal((new Vector3(-50, -25), new Vector3(50, 25)), (Of(sprite).vertices[0], Of(sprite).vertices[3]));
        Assert.Equal((new Vector2(0.25f, 0.25f), new Vector2(0.5f, 0.5f)), (Of(sprite).uv[0], Of(sprite).uv[3]));
        // Pixel-perfect insets uv by half a texel: 16 + 0.5 and 8 + 0.5 over the 64 by 32 size the
        // expected values divide by.
        Assert.Equal(new Vector2(16.5f / 64, 8.5f / 32), Of(exact).uv[0]);

        // A sliced sprite has a 4 by 4 grid of vertices for its nine slices; anchored bottom-left,
        // it spans (0, 0) to (100, 50).
        Assert.Equal(16, Of(sliced).vertices.Length);
        Assert.Equal((new Vector3(2, 0), new Vector3(97, 0), new Vector3(100, 50)), (Of(sliced).vertices[1], Of(sliced).vertices[4], Of(sliced).vertices[15]));
        Assert.Equal((new Vector2(18f / 64, 0.25f), new Vector2(0.5f, 0.25f)), (Of(sliced).uv[1], Of(sliced).uv[5]));

        // A solid sprite samples one point, the middle of the sprite's uv rect: (0.25 + 0.5) / 2 =
        // 0.375.
        Assert.All(Of(solid).uv, uv => Assert.Equal(new Vector2(0.375f, 0.375f), uv));
        // Anchored top-right, the cropped quad lies left of and below the origin; cropping 4 left
        // and 2 bottom moves uv[0] to (16 + 4) / 64 and (8 + 2) / 32 while the quad keeps its
        // size.
        Assert.Equal((new Vector3(-100, -50), new Vector3(0, 0)), (Of(cropped).vertices[0], Of(cropped).vertices[3]));
        Assert.Equal((new Vector2(20f / 64, 10f / 32), new Vector2(32f / 64, 16f / 32)), (Of(cropped).uv[0], Of(cropped).uv[3]));
        // Anchored at its top, the 100 by 100 plane hangs below the origin and maps the whole
        // texture.
        Assert.Equal((new Vector3(-50, -100), new Vector2(1, 1)), (Of(plane).vertices[0], Of(plane).uv[3]));

        sprite.ChangeColor(Color.red);
        Assert.All(Of(sprite).colors, c => Assert.Equal(Color.red, c));
        sprite.SetWidth(10);
        // Width 10 rebuilds the mesh 10 wide and keeps the colour set before it.
        Assert.Equal(new Vector3(5, 25), Of(sprite).vertices[3]);
        Assert.All(Of(sprite).colors, c => Assert.Equal(Color.red, c));
        plane.SetSize(20, 10);
        // SetSize keeps the top anchor, so a 20 by 10 plane ends at (10, 0).
        Assert.Equal(new Vector3(10, 0), Of(plane).vertices[3]);
        sprite._Atlas = null;
        sprite.SetHeight(5);
        // Without an atlas, a rebuild leaves the mesh with no vertices.
        Assert.Empty(Of(sprite).vertices);
    }

    [Fact]
    public void RadialSprite_FansFromItsCentreToTheRectangleEdge_AddingACornerInsideTheSweep()
    {
        using var kit = new Kit();
        var radial = kit.Add("Radial", 0, 0).AddComponent<FUIRadialSprite>();
        radial._Atlas = kit.Atlas;
        radial._SpriteGUID = "s";
        radial._To = 100;
        kit.Start();

        Mesh mesh = radial.GetComponent<MeshFilter>().sharedMesh;
        // The fan sweeps 0° to 100° from the centre of a 100 by 100 rect: the edge point at 0°,
        // the corner at 45° inside the sweep, and the edge point at 100°.
        Assert.Equal(4, mesh.vertices.Length);
        Assert.True(mesh.vertices[0] == Vector3.zero && mesh.vertices[1] == new Vector3(50, 0) && mesh.vertices[2] == new Vector3(50, 50));
        Assert.Equal(50f, mesh.vertices[3].y, 3);
        // At 100° the ray meets the top edge y = 50, so x = 50 × cos 100° / sin 100°, about −8.8.
        Assert.Equal(50f * Mathf.Cos(100 * Mathf.Deg2Rad) / Mathf.Sin(100 * Mathf.Deg2Rad), mesh.vertices[3].x, 2);
        Assert.Equal(new[] { 0, 2, 1, 0, 3, 2 }, mesh.triangles);

        radial.Setup(0, 30);
        // A 30° sweep stops before the 45° corner, leaving the centre and two edge points.
        Assert.Equal(3, radial.GetComponent<MeshFilter>().sharedMesh.vertices.Length);

        // Anchored at its top-left corner, the rectangle lies right of and below the origin.
        radial._Anchor = EAnchor.TOP_LEFT;
        radial.Setup(0, 100);
        // Top-left anchoring shifts the centre to (50, −50), so the 45° corner lands at (100, 0).
        Assert.True(radial.GetComponent<MeshFilter>().sharedMesh.vertices[0] == new Vector3(50, -50) && radial.GetComponent<MeshFilter>().sharedMesh.vertices[2] == new Vector3(100, 0));
    }

    [Fact]
    public void SpriteFlash_LerpsToTheFlashColourAndBack_ThenStops()
    {
        using var kit = new Kit();
        var flash = kit.Add("Flash", 0, 0).AddComponent<FUISpriteFlash>();
        flash._Sprite = kit.Sprite<FUISprite>("Flashing", 0, 0);
        flash._Color = Color.white;
        flash._Flash = Color.red;
        // The curve rises from 0 to 1 at mid-time and back to 0, so the colour goes to the flash
        // colour and returns within _Time, 0.5 s.
        flash._FlashAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        flash._Time = 0.5f;
        kit.Start();
        Kit.Frames(40);
        Assert.False(flash.enabled);

        flash.Flash(Color.black);
        // 15 frames reach the curve's peak, so the colour is close to the black passed to Flash;
        // 20 more end the animation back on _Color.
        Kit.Frames(15);
        Assert.InRange(flash._Sprite._Color.r, 0f, 0.05f);
        Kit.Frames(20);
        Assert.Equal(Color.white, flash._Sprite._Color);
        Assert.False(flash.enabled);
    }

    [Fact]
    public void ProgressBars_SizeFromBorderToRange_AndHideAtZero()
    {
        using var kit = new Kit();
        var bar = kit.Add("Bar", 0, 0).AddComponent<FUIProgressBar>();
        bar._Sprite = kit.Sprite<FUISprite>("BarSprite", 0, 0);
        bar._Range = 100;
        bar._Border = 10;
        var tall = kit.Add("Increment", 0, 0).AddComponent<FUIIncrementProgressBar>();
        tall._Sprite = kit.Sprite<FUISprite>("Value", 0, 0);
        tall._IncrementSprite = kit.Sprite<FUISprite>("Increment", 0, 0);
        tall._Direction = EProgressBarDirection.VERTICAL;
        tall._Range = 200;
        kit.Start();

        bar.SetValue(0.5f);
        // Width runs from the 10 border up to the 100 range: 10 + (100 − 10) × 0.5 = 55, and a
        // value of 2 is capped at 100.
        Assert.Equal(55f, bar._Sprite._Width);
        bar.SetValue(2);
        Assert.Equal(100f, bar._Sprite._Width);
        bar.SetValue(0);
        // At 0 the sprite is hidden instead of drawn at border width.
        Assert.False(bar._Sprite.gameObject.activeSelf);

        tall.SetValues(0.25f);
        tall.SetIncrementValue(0.75f);
        // Vertical bars set height; with no border, 0.25 and 0.75 of 200 give 50 and 150.
        Assert.Equal((50f, 150f), (tall._Sprite._Height, tall._IncrementSprite._Height));
        tall.SetValue(-1);
        Assert.False(tall._Sprite.gameObject.activeSelf);
        // A negative value hides only the value sprite, leaving the increment shown.
        Assert.True(tall._IncrementSprite.gameObject.activeSelf);
    }

    [Fact]
    public void Layouts_PlaceChildrenAtTheirParentsAnchors_StackLists_AndGridCells()
    {
        using var kit = new Kit();
        var parent = kit.Add("Parent", 10, 20).AddComponent<FUILayout>();
        // The parent's rect spans x 0..200 and y −100..0 from its position (10, 20), so its
        // top-right is (210, 20).
        parent._Dimensions = new Rect(0, -100, 200, 100);
        var child = kit.Add("Child", 0, 0).AddComponent<FUILayout>();
        child._Anchor = EAnchor.TOP_RIGHT;
        child._Offset = new Vector2(5, 5);
        parent._Children.Add(child);
        parent.SetParents();

        var list = kit.Add("List", 0, 0).AddComponent<FUILayoutList>();
        foreach (var (name, height, active) in new[] { ("B", 20f, true), ("A", 30f, true), ("C", 99f, false) })
        {
            var item = kit.Add(name, 0, 0, list.transform).AddComponent<FUILayout>();
            item._Dimensions = new Rect(0, 0, 40 + height, height);
            item.gameObject.SetActive(active);
        }
        var grid = kit.Add("Grid", 0, 0).AddComponent<FUIEditorGrid>();
        for (int i = 0; i < 5; i++) kit.Add("Cell", 0, 0, grid.transform);
        grid._CellWidth = 10;
        grid._CellHeight = 20;
        grid._Columns = 2;
        kit.Start();

        parent.Layout();
        // The child sits at the parent's top-right plus its (5, 5) offset: (215, 25).
        Assert.Equal(new Vector3(215, 25, 0), child.transform.position);
        parent.gameObject.SetActive(false);
        // GetPosition still answers with the parent inactive: the centre is (10 + 100, 20 − 50).
        Assert.Equal(new Vector2(10, 20), parent.GetPosition(EAnchor.CENTER) - new Vector2(100, -50));

        list.GetItems();
        list.Layout();
        // GetItems orders items by name and includes the inactive C.
        Assert.Equal(new[] { "A", "B", "C" }, list._Items.Select(i => i.name));
        Assert.Equal((0f, -30f), (list._Items[0].transform.localPosition.y, list._Items[1].transform.localPosition.y));
        // Layout stacks only active items from y 0 down, A then B at −30; the list is 70 wide, the
        // widest item, and 30 + 20 = 50 tall, C's 99 left out.
        Assert.Equal(new Rect(0, -50, 70, 50), list._Dimensions);

        grid.NameItems();
        grid.Layout();
        // With 2 columns of 10 by 20 cells, index 3 is column 1, row 1 and index 4 column 0, row
        // 2; five cells need three rows, 60 high.
        Assert.Equal(new Vector3(10, -20, 0), grid.transform.GetChild(3).localPosition);
        Assert.Equal(new Vector3(0, -40, 0), grid.transform.GetChild(4).localPosition);
        Assert.Equal((20f, 60f), (grid._Dimensions.width, grid._Dimensions.height));
        Assert.Equal("Cell 04", grid.transform.GetChild(4).name);
    }

    [Fact]
    public void Camera_SnapsToItsWidth_AndTellsEachListenerUnderItsRoot()
    {
        using var kit = new Kit();
        var anchor = kit.Add("Anchor", 0, 0).AddComponent<FUIAnchor>();
        anchor._Position = new Vector2(1, 1);
        anchor.transform.localPosition = new Vector3(0, 0, 7);
        var offsetAnchor = kit.Add("OffsetAnchor", 0, 0, anchor.transform).AddComponent<FUIAnchor>();
        offsetAnchor._Position = new Vector2(0, 0.5f);
        offsetAnchor._Offset = kit.Add("Offset", -10, -20).transform;
        var zoom = kit.Add("Zoom", 0, 0).AddComponent<CZoomAnimation>();
        zoom._Camera = kit.Camera;
        zoom._Time = 0.5f;
        zoom._ZoomAnimation = new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 1));
        kit.Start();

        // Orthographic size 640 shows 1280 units vertically; the anchor at (1, 1) puts the
        // top-right at (360, 640), so the view is 720 wide, and the anchor keeps its own z of 7.
        Assert.Equal(640f, kit.Camera.orthographicSize, 3);
        Assert.Equal(new Vector3(360, 640, 7), anchor.transform.position);
        // The child anchor at (0, 0.5) is the left middle, (−360, 0), plus the offset object's
        // (−10, −20).
        Assert.Equal(new Vector3(-370, -20, 7), offsetAnchor.transform.position);
        Assert.Equal(3, kit.UI._Camera._Listeners.Count);

        zoom.StartCoroutine(zoom.Animate());
        // The curve starts at 2, so zooming begins near twice the snapped size of 640 and returns
        // to it within 40 frames.
        Assert.InRange(kit.Camera.orthographicSize, 1200f, 1280f);
        Kit.Frames(40);
        Assert.Equal(640f, kit.Camera.orthographicSize, 3);
    }

    // Scrolling and switches

    [Fact]
    public void Scrollview_DraggedThroughTheRoot_ResistsPastItsRange_CarriesMomentum_AndSpringsBack()
    {
        using var kit = new Kit();
        var view = kit.Widget<CScrollview>("Scroll", 0, 0);
        view._Direction = EScrollDirection.VERTICAL;
        view._Range = new Vector2(0, 300);
        view._MomentumDamping = 5;
        view._SpringStrength = 10;
        var bar = kit.Add("Scrollbar", 0, 0).AddComponent<CScrollbar>();
        bar._Scrollview = view;
        bar._Slider = kit.Sprite<FUISprite>("Slider", 0, 0);
        kit.Start();
        bar.Setup(100, 100);
        Assert.Equal(25f, bar._Slider._Height);

        kit.Press(0, 0);
        kit.Move(0, 150);
        Assert.Equal(150f, view.transform.localPosition.y);
        // Halfway through the range, 150 of 300, the slider sits at −37.5, half of the −75 it
        // reaches at the range's end.
        Assert.Equal(-37.5f, bar._Slider.transform.localPosition.y);
        kit.Move(0, 400);
        // Dragging to 400 overshoots the range by 100, but resistance lets the view move only to
        // 320.
        Assert.Equal(320f, view.transform.localPosition.y, 3);

        kit.Release();
        Assert.True(view.GetMomentum() > 0);
        // On release the view keeps moving outwards with its momentum before the spring pulls it
        // back to 300.
        Assert.True(view.transform.localPosition.y > 320f);
        Kit.Frames(240);
        Assert.Equal(300f, view.transform.localPosition.y, 0);
        Assert.Equal(-75f, bar._Slider.transform.localPosition.y, 1);
    }

    [Fact]
    public void SlideButton_ThroughTheRoot_TapToggles_AndADragSettlesOnTheNearerSide()
    {
        using var kit = new Kit();
        var receiver = kit.Receiver();
        var slide = kit.Widget<CSlideButton>("Slide", 0, 0, 200, 50);
        slide._OnBackground = kit.Sprite<FUISprite>("OnBackground", 0, 0);
        slide._OffBackground = kit.Sprite<FUISprite>("OffBackground", 0, 0);
        slide._Slider = kit.Sprite<FUISprite>("Knob", 0, 0);
        slide._OnCheckedChanged = To(receiver, "Changed");
        kit.Start();

        slide.Set(true);
        // Set(true) puts the knob at x = 20 and hides the off background; off it rests at −20.
        Assert.Equal(20f, slide._Slider.transform.localPosition.x);
        Assert.False(slide._OffBackground.gameObject.activeSelf);
        kit.Click(0, 0);
        Kit.Frames(15);
        // Set(true) already sent "changed True"; the tap toggles it off.
        Assert.Equal(new[] { "changed True", "changed False" }, receiver.Calls);
        Assert.Equal(-20f, slide._Slider.transform.localPosition.x);

        // A short drag falls back off; a long one turns it on and it stays on
        kit.Press(0, 0);
        // This drag totals 40 to the right, and the knob settles back at −20 with off sent again.
        kit.Move(20, 0);
        kit.Move(40, 0);
        kit.Release();
        Kit.Frames(15);
        Assert.Equal("changed False", receiver.Calls.Last());
        Assert.Equal(-20f, slide._Slider.transform.localPosition.x);
        // An 80-unit drag instead settles on the on side at x = 20.
        kit.Press(0, 0);
        kit.Move(40, 0);
        kit.Move(80, 0);
        kit.Release();
        Kit.Frames(15);
        Assert.Equal("changed True", receiver.Calls.Last());
        Assert.Equal(20f, slide._Slider.transform.localPosition.x);
        // Once on, the on background is fully opaque white.
        Assert.Equal(new Color(1, 1, 1, 1), slide._OnBackground._Color);
    }
}
