// Stand-in for the audio SDK (AudioController, AudioObject): keeps what plays and the category and
// global volumes, and prints each request with them. Play is in category SFX, PlayMusic in MUSIC.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AudioObject
{
    public string name { get; }
    public string category { get; }
    internal bool _Playing = true;

    internal AudioObject(string name, string category) { this.name = name; this.category = category; }

    public bool IsPlaying() => _Playing;
    public void Stop() { AudioController.Stopped(this, 0f); }
    public void FadeOut(float fadeOutLength) { AudioController.Stopped(this, fadeOutLength); }
}

public static class AudioController
{
    static readonly List<AudioObject> _Playing = new List<AudioObject>();
    static readonly Dictionary<string, float> _CategoryVolumes = new Dictionary<string, float> { { "SFX", 1f }, { "MUSIC", 1f } };
    static float _GlobalVolume = 1f;

    static void Log(string what, string category) =>
        Debug.Log($"[audio] {what} ({category} {GetCategoryVolume(category):0.##}, global {_GlobalVolume:0.##})");

    static AudioObject Start(string name, string category, string what)
    {
        var audio = new AudioObject(name, category);
        _Playing.Add(audio);
        Log(what, category);
        return audio;
    }

    public static AudioObject Play(string name) => Start(name, "SFX", $"play {name}");
    public static AudioObject Play(string name, float volume) => Start(name, "SFX", $"play {name} volume {volume:0.##}");
    /// <summary>
    /// The startTime is ignored, and the clip counts as playing at once despite the delay, where
    /// the toolkit starts it only after the delay.
    /// </summary>
    public static AudioObject Play(string name, float volume, float delay, float startTime) =>
        Start(name, "SFX", $"play {name} volume {volume:0.##} delay {delay:0.##}");

    /// <summary>The new music replaces whatever music played.</summary>
    public static AudioObject PlayMusic(string name)
    {
        foreach (var music in _Playing.Where(a => a.category == "MUSIC").ToList()) Stopped(music, 0f);
        return Start(name, "MUSIC", $"music {name}");
    }

    public static void Stop(string name, float fadeOut)
    {
        foreach (var audio in _Playing.Where(a => a.name == name).ToList()) Stopped(audio, fadeOut);
    }

    /// <summary>
    /// The object is dropped at once whatever the fade length, where the toolkit lets it fade out
    /// first.
    /// </summary>
    internal static void Stopped(AudioObject audio, float fade)
    {
        if (!_Playing.Remove(audio)) return;
        audio._Playing = false;
        Log($"stop {audio.name} fade {fade:0.##}", audio.category);
    }

    /// <summary>Silence, as on a new start of the app.</summary>
    public static void StopAll()
    {
        foreach (var audio in _Playing.ToList()) Stopped(audio, 0f);
        _CategoryVolumes["SFX"] = _CategoryVolumes["MUSIC"] = _GlobalVolume = 1f;
    }

    public static bool IsPlaying(string name) => _Playing.Any(a => a.name == name);
    /// <summary>
    /// This is always false here, where the toolkit reports whether music is paused.
    /// </summary>
    public static bool IsMusicPaused() => false;

    public static void SetCategoryVolume(string category, float volume)
    {
        _CategoryVolumes[category] = volume;
        Log($"volume {category} {volume:0.##}", category);
    }

    public static float GetCategoryVolume(string category) => _CategoryVolumes.TryGetValue(category, out var v) ? v : 1f;

    public static void SetGlobalVolume(float volume)
    {
        _GlobalVolume = volume;
        Log($"global volume {volume:0.##}", "SFX");
    }
}
