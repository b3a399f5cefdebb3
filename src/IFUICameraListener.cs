using UnityEngine;

/// <summary>
/// Told by FUICamera when the camera is set up or resized.
/// </summary>
public interface IFUICameraListener
{
	void OnResize(Camera camera);
}
