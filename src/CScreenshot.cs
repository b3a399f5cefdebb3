/*
 * Captures the full screen into a texture once the frame has finished rendering and saves it as a
 * JPEG in the persistent data folder. It then either passes the path to _OnScreenshot listeners or
 * opens the Android share sheet with it through Prime31's EtceteraAndroid. Each capture destroys
 * the previous texture and overwrites the same file, and GetTexture returns the latest texture.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class CScreenshot : CInteractionBase
{
    private Texture2D _Texture;

	public Texture2D GetTexture()
	{
		return _Texture;
	}

	/// <summary>
	/// Textures are engine objects, so they are released with Destroy rather than left to the
	/// garbage collector.
	/// </summary>
	public void DestroyTexture()
	{
		if (_Texture != null)
		{
			Destroy(_Texture);
			_Texture = null;
		}
	}

    public void TakeScreenshot()
    {
        StartCoroutine(TakeScreenshotWorker());
    }

    private IEnumerator TakeScreenshotWorker()
    {
        // ReadPixels copies from the current render target, so waiting for the end of the frame
        // means the finished image is read.
        yield return new WaitForEndOfFrame();

		DestroyTexture();
		_Texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

        _Texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        _Texture.Apply();

        string path = Application.persistentDataPath + "/screenshot.jpg";
        File.WriteAllBytes(path, _Texture.EncodeToJPG());

		if (_OnScreenshot != null)
		{
			_OnScreenshot(path);
		}
    }

	public event Action<string> _OnScreenshot;

	public void TakeScreenshotAndShare(string title, string text, string chooserText)
	{
		StartCoroutine(TakeScreenshotAndShareWorker(title, text, chooserText));
	}

	public IEnumerator TakeScreenshotAndShareWorker(string title, string text, string chooserText)
	{
		yield return new WaitForEndOfFrame();

		DestroyTexture();
		_Texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);

		_Texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		_Texture.Apply();

		string path = Application.persistentDataPath + "/screenshot.jpg";
		File.WriteAllBytes(path, _Texture.EncodeToJPG());

		EtceteraAndroid.shareWithNativeShareIntent(text, title, chooserText, path);
	}
}
