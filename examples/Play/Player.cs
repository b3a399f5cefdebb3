/*
 * Runs a built scene and drives it with scripted input. The constructor activates the scene's
 * root, and Frames advances the engine one fixed step per frame. Every key, click or touch is held
 * for at least one frame and then released for one more, so each action costs a known number of
 * frames. Command splits a typed line into a command word and its argument, then sends it to one
 * of these actions. Look reports what is visible and clickable.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The engine player's part: activates a built scene, runs frames at 60 per second of game time
    /// and turns typed commands into device input.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// A fixed step of 1/60 second per frame; Wait uses it to turn seconds into a frame count.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public Scene Scene { get; }

        public Player(Scene scene)
        {
            Scene = scene;
            // The scene is built with its root inactive, so nothing in it wakes until this line
            // runs.
            scene.Root.SetActive(true);
        }

        public void Frames(int count)
        {
            // A count of zero or less runs no frames.
            for (int i = 0; i < count; i++) EngineLoop.Frame(FrameTime);
        }

        /// <summary>
        /// The count is rounded and is at least 1: 0.5 s gives 30 frames, and 0.001 s rounds to 0
        /// and is raised to 1.
        /// </summary>
        public void Wait(float seconds) => Frames(Math.Max(1, (int)Math.Round(seconds / FrameTime)));

        public void Key(KeyCode key)
        {
            // The key is down for one frame and up for the next, so a single press takes two
            // frames.
            Input.SetKey(key, true);
            Frames(1);
            Input.SetKey(key, false);
            Frames(1);
        }

        public void Tap() => Key(KeyCode.Space);
        public void Back() => Key(KeyCode.Escape);

        /// <summary>Mouse down on the centre of the named active object's collider, then up.</summary>
        public bool Click(string name)
        {
            // Any enabled BoxCollider2D with this exact name matches, whatever its layer. If
            // several share the name, the first one returned is used.
            var collider = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.name == name && c.enabled);
            if (collider == null) return false;
            // The offset is in the collider's local space; TransformPoint moves it into world
            // space before the camera maps it to screen pixels.
            Vector3 world = collider.transform.TransformPoint(collider.offset);
            ClickAt(Scene.Camera.WorldToScreenPoint(world));
            return true;
        }

        public void ClickAt(Vector3 screen)
        {
            // The position is set before the button goes down, so the press lands where intended.
            Input.mousePosition = screen;
            Input.SetMouseButton(true);
            Frames(1);
            Input.SetMouseButton(false);
            Frames(1);
        }

        /// <summary>A finger dragged across the middle of the screen over a few frames.</summary>
        public void Swipe(bool left)
        {
            // This flips the x step: a right swipe moves x from 360 to 660, and a left swipe from
            // 360 to 60.
            float direction = left ? -1 : 1;
            for (int i = 0; i <= 6; i++)
            {
                var phase = i == 0 ? TouchPhase.Began : (i == 6 ? TouchPhase.Ended : TouchPhase.Moved);
                // Steps i=0..6 give seven frames: one Began, five Moved and one Ended, all on the
                // same finger id and at y 400.
                Input.SetTouches(new Touch { fingerId = 1, phase = phase, position = new Vector2(360 + direction * 50 * i, 400) });
                Frames(1);
            }
            // Clearing the touches and running one more frame leaves the finger lifted before the
            // next command.
            Input.SetTouches();
            Frames(1);
        }

        /// <summary>The active texts and images on screen, and the objects a click reaches.</summary>
        public string Look()
        {
            var text = new StringWriter();
            // Only texts that are not blank, not fully transparent and on screen are listed.
            // Newlines become " / " so each text stays on one output line.
            foreach (var mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => t.shownText.Trim().Length > 0 && t.color.a > 0 && OnScreen(t.transform)))
                text.WriteLine($"text {mesh.name}: {mesh.shownText.Replace("\n", " / ")}");
            foreach (var plane in UnityEngine.Object.FindObjectsOfType<FUIPlane>().Where(p => p._Color.a > 0 && OnScreen(p.transform)))
                text.WriteLine($"image {plane.name}");
            // Unlike the texts and images, clickables are not checked for being on screen; they
            // only need to be enabled and on the UI layer.
            var clickable = UnityEngine.Object.FindObjectsOfType<BoxCollider2D>()
                .Where(c => c.enabled && c.gameObject.layer == Scene.UILayer).Select(c => c.name);
            text.WriteLine("clickable: " + string.Join(", ", clickable));
            return text.ToString();
        }

        bool OnScreen(Transform t)
        {
            Vector3 p = Scene.Camera.WorldToScreenPoint(t.position);
            // The bounds are inclusive, so a point on the screen's edge counts as on screen.
            return p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
        }

        /// <summary>Runs one typed command; false once the run should end.</summary>
        public bool Command(string line)
        {
            // The line splits into at most two parts, so "click 10 20" gives "click" and "10 20".
            // A blank line returns true and does nothing.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap": Tap(); break;
                case "back": Back(); break;
                case "click":
                    string[] xy = argument.Split(' ');
                    // Two numbers parsed with the invariant culture mean screen coordinates.
                    // Anything else is treated as a collider name.
                    if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                        && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                        ClickAt(new Vector3(x, y, 0));
                    else if (!Click(argument)) Console.WriteLine($"nothing clickable is named {argument}");
                    break;
                // Any argument other than "left", including none, swipes right.
                case "swipe": Swipe(argument == "left"); break;
                case "key":
                    // The key name is matched case-insensitively, so "key escape" presses Escape.
                    if (Enum.TryParse(argument, true, out KeyCode key)) Key(key);
                    else Console.WriteLine($"no key {argument}");
                    break;
                case "wait":
                    if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) Wait(seconds);
                    else Console.WriteLine("wait needs seconds");
                    break;
                case "answer": Prime31.EtceteraAndroidManager.alertButtonClicked(argument); Frames(1); break;
                case "pause": EngineLoop.ApplicationPause(true); break;
                case "resume": EngineLoop.ApplicationPause(false); break;
                case "look": Console.Write(Look()); break;
                case "quit": return false;
                default: Console.WriteLine($"unknown command {words[0]}"); break;
            }
            // The run goes on until "quit" is typed or the application asks to quit.
            return !Application.quitRequested;
        }
    }
}
