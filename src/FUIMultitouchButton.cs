using UnityEngine;

/// <summary>
/// Multitouch button on 2D sprite
/// </summary>
public class FUIMultitouchButton : FUIMultitouchWidget
{
	public FUISpriteBase _Sprite;
	public KeyCode _KeyCode;
	private bool _WasTouched = false;
	private bool _IsTouched = false;

	public Color _NormalColor = Color.white;
	public Color _PressColor = Color.grey;

	/// <summary>
	/// Runs after touches are processed; a touch this frame sets _IsTouched, which is then shifted
	/// into _WasTouched and cleared.
	/// </summary>
	private void LateUpdate()
	{
		// The colour changes only when the touched state flips, not every frame.
		if (_Sprite != null && _WasTouched != _IsTouched)
		{
				_Sprite.ChangeColor(_IsTouched ? _PressColor : _NormalColor);
		}
		
		_WasTouched = _IsTouched;
		_IsTouched = false;
	}

	public override void OnTouch()
	{
		base.OnTouch();
		_IsTouched = true;
	}

	/// <summary>
	/// Button is pressed when here's a touch that didn't end
	/// </summary>
	/// <returns><c>true</c>, Button is pressed, otherwise, <c>false</c>.</returns>
	public bool IsPressed()
	{
		// After LateUpdate this is false, so it is only meaningful between the touch and
		// LateUpdate.
		return _IsTouched;
	}

	/// <summary>
	/// Button is clicked when it wasn't touched at time N-1 and it is currently touched.
	/// </summary>
	/// <returns><c>true</c> if button is clickedotherwise, <c>false</c>.</returns>
	public bool WasClicked()
	{
		return ! _WasTouched && _IsTouched;
	}
}
