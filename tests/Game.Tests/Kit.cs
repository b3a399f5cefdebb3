using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A small scene for the UI toolkit as a game would place it: a 720-wide UI camera, an FUIRoot,
/// an atlas with one 16 x 8 sprite at (16, 8) in a 64 x 32 texture, and widgets on layer 31.
/// World (0, 0) is the middle of the screen; a world unit is a pixel.
/// </summary>
public sealed class Kit : IDisposable
{
    public readonly Transform Root;
    public readonly FUIRoot UI;
    public readonly Camera Camera;
    public readonly FUIAtlas Atlas;
    readonly string _DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    public Kit()
    {
        EngineLoop.Reset(_DataDir);
        Root = new GameObject("Kit").transform;
        Root.gameObject.SetActive(false);
        var cameraObject = Add("Camera", 0, 0);
        cameraObject.transform.localPosition = new Vector3(0, 0, -1000);
        cameraObject.tag = "MainCamera";
        Camera = cameraObject.AddComponent<Camera>();
        var uiCamera = cameraObject.AddComponent<FUICamera>();
        uiCamera._SnapToWidth = true;
        uiCamera._Width = 720;
        uiCamera._ListenersRoot = Root;
        UI = Add("FUIRoot", 0, 0).AddComponent<FUIRoot>();
        UI._Camera = uiCamera;
        UI._GameCamera = Camera;
        Atlas = Add("Atlas", 0, 0).AddComponent<FUIAtlas>();
        Atlas._TextureWidth = 64;
        Atlas._TextureHeight = 32;
        Atlas._Sprites.Add(new CSpriteInfo { _GUID = "s", _Offset = new Vector2(16, 8), _Dimensions = new Vector2(16, 8), _Left = 2, _Right = 3, _Bottom = 1, _Top = 2 });
    }

    /// <summary>Activates the scene and lets its owner set up the UI, as the game logic does.</summary>
    public Kit Start()
    {
        Root.gameObject.SetActive(true);
        UI.Init();
        Frames(1);
        return this;
    }

    public GameObject Add(string name, float x, float y, Transform parent = null)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent ?? Root, false);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    public T Sprite<T>(string name, float x, float y, float w = 100, float h = 50, Transform parent = null) where T : FUISpriteBase
    {
        var sprite = Add(name, x, y, parent).AddComponent<T>();
        sprite._Atlas = Atlas;
        sprite._SpriteGUID = "s";
        sprite._Width = w;
        sprite._Height = h;
        return sprite;
    }

    public T Widget<T>(string name, float x, float y, float w = 100, float h = 100, int layer = 31, float z = 0) where T : Component
    {
        var g = Add(name, x, y);
        g.transform.localPosition = new Vector3(x, y, z);
        g.layer = layer;
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g.AddComponent<T>();
    }

    public Receiver Receiver() => Add("Receiver", 0, 0).AddComponent<Receiver>();

    public static void Frames(int count) { for (int i = 0; i < count; i++) EngineLoop.Frame(1f / 60f); }

    static Vector3 Screen(float x, float y) => new Vector3(x + 360, y + 640, 0);

    public void Press(float x, float y) { Input.mousePosition = Screen(x, y); Input.SetMouseButton(true); Frames(1); }
    public void Move(float x, float y) { Input.mousePosition = Screen(x, y); Frames(1); }
    public void Release() { Input.SetMouseButton(false); Frames(1); }
    public void Click(float x, float y) { Press(x, y); Release(); }

    public void Touch(float x, float y, TouchPhase phase)
    {
        Vector3 s = Screen(x, y);
        Input.SetTouches(new Touch { fingerId = 3, position = new Vector2(s.x, s.y), phase = phase });
        Frames(1);
    }

    public void Dispose()
    {
        EngineLoop.Reset(null);
        if (Directory.Exists(_DataDir)) Directory.Delete(_DataDir, true);
    }
}

/// <summary>The target of widget events in the toolkit tests: keeps what it was sent.</summary>
public class Receiver : MonoBehaviour
{
    public List<string> Calls;

    void Clicked() => Calls.Add("clicked");
    void Changed(bool value) => Calls.Add("changed " + value);
    void Focused(bool value) => Calls.Add("focused " + value);
}

/// <summary>A multitouch widget that keeps the finger that touches it, and what FUIRoot sends it.</summary>
public class LockWidget : FUIMultitouchWidget
{
    public List<string> Events = new List<string>();

    public override bool Lock(Vector3 position) { Events.Add("lock"); return true; }
    public override void OnLockedTouch(Vector3 position) => Events.Add($"touch {position.x:0} {position.y:0}");
    public override void Unlock() => Events.Add("unlock");
}

/// <summary>A widget that keeps the drag events FUIRoot gives it.</summary>
public class DragWidget : FUIWidget
{
    public List<string> Events;
    public bool DragCancelsClick;

    public override void OnDragStart() => Events.Add("start");
    public override void OnDrag(Vector2 delta) { Events.Add($"drag {delta.x:0} {delta.y:0}"); _Dragging = DragCancelsClick; }
    public override void OnDragEnd() => Events.Add("end");
    public override void OnClick() => Events.Add("click");
    public override void OnSelect(bool selected) => Events.Add("select " + selected);
}
