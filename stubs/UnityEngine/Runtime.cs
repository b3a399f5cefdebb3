// Stand-in for the game engine's runtime services: Time, Input (fed by the start), Screen,
// Application, SystemInfo, PlayerPrefs (a file in the data folder), Debug and WWW (real HTTP).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static float _FrameDelta;
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset() { deltaTime = time = 0; timeScale = 1f; fixedDeltaTime = 0.02f; }
        // Inside FixedUpdate, deltaTime is the fixed step, as in the engine.
        internal static void BeginFixed() { deltaTime = fixedDeltaTime; }
        internal static void BeginFrame(float unscaled)
        {
            _FrameDelta = unscaled * timeScale;
            deltaTime = _FrameDelta;
            time += _FrameDelta;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323,
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input as the device gives it; the start (or a test) sets what is held each frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> _Held = new HashSet<KeyCode>(), _Previous = new HashSet<KeyCode>(), _Down = new HashSet<KeyCode>();
        static bool _Mouse, _MousePrevious, _MouseDown;
        static List<Touch> _Touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }

        public static void SetKey(KeyCode key, bool held) { if (held) _Held.Add(key); else _Held.Remove(key); }
        public static void SetMouseButton(bool held) { _Mouse = held; }
        public static void SetTouches(params Touch[] touches) { _Touches = touches.ToList(); }

        internal static void Reset() { _Held.Clear(); _Previous.Clear(); _Down.Clear(); _Mouse = _MousePrevious = _MouseDown = false; _Touches.Clear(); mousePosition = Vector3.zero; }
        internal static void BeginFrame()
        {
            _Down.Clear();
            foreach (var k in _Held) if (!_Previous.Contains(k)) _Down.Add(k);
            _MouseDown = _Mouse && !_MousePrevious;
        }
        internal static void EndFrame()
        {
            _Previous.Clear(); _Previous.UnionWith(_Held);
            _MousePrevious = _Mouse;
        }

        public static bool GetKeyDown(KeyCode key) => _Down.Contains(key);
        /// <summary>
        /// Only the left button (0) is tracked in this stub, so buttons 1 and 2 always read false;
        /// Unity reports all three.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && _MouseDown;
        public static bool GetMouseButton(int button) => button == 0 && _Mouse;
        public static int touchCount => _Touches.Count;
        public static Touch GetTouch(int index) => _Touches[index];
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 720 by 1280 in this stub, whatever the window; Unity reports the actual screen
        /// or window resolution.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// Comes from GAME_DATA_DIR, or else a player-data folder under the working directory;
        /// Unity gives its own per-platform folder for the app.
        /// </summary>
        public static string persistentDataPath { get; private set; } = DefaultPath();
        /// <summary>Set by Quit; the start ends the run when it sees it.</summary>
        public static bool quitRequested { get; private set; }

        static string DefaultPath() => Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "player-data");

        internal static void Reset(string dataPath)
        {
            persistentDataPath = Path.GetFullPath(dataPath ?? DefaultPath());
            quitRequested = false;
        }

        /// <summary>
        /// Quit only logs and raises quitRequested, and OpenURL only logs; Unity closes the player
        /// and opens the address in the browser.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); quitRequested = true; }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        internal static string DataFile(string name)
        {
            Directory.CreateDirectory(persistentDataPath);
            return Path.Combine(persistentDataPath, name);
        }
    }

    public static class SystemInfo
    {
        /// <summary>Made once and kept in the data folder.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string path = Application.DataFile("device-id");
                // A random GUID saved on first use, not an identifier taken from the device as in
                // Unity; deleting the file gives a new one.
                if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(path).Trim();
            }
        }
    }

    /// <summary>Keys kept in prefs.json in the data folder, written on every change.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> _Values;
        static string _Path;

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                string path = Application.DataFile("prefs.json");
                if (_Values == null || _Path != path)
                {
                    _Path = path;
                    _Values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) : new Dictionary<string, JsonElement>();
                }
                return _Values;
            }
        }

        internal static void Reload() { _Values = null; }

        static void Write() => File.WriteAllText(_Path, JsonSerializer.Serialize(_Values, new JsonSerializerOptions { WriteIndented = true }));

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Write();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>A real HTTP request: GET, or POST when there is a body; a coroutine waits until it is done.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient _Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task _Task;

        public string url { get; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public bool isDone => _Task.IsCompleted;

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            foreach (var h in headers ?? new Dictionary<string, string>())
            {
                string name = h.Key.Trim();
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) request.Content?.Headers.TryAddWithoutValidation(name, h.Value);
                else request.Headers.TryAddWithoutValidation(name, h.Value);
            }
            _Task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using var response = await _Client.SendAsync(request);
                bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
            }
            catch (Exception e) { error = e.Message; }
        }

        internal bool WaitDone() { try { _Task.Wait(TimeSpan.FromSeconds(15)); } catch (AggregateException) { } return isDone; }

        /// <summary>
        /// Does nothing here, so a pending request runs on; Unity's Dispose aborts a request still
        /// in progress.
        /// </summary>
        public void Dispose() { }
    }
}
