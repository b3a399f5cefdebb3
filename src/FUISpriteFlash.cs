/*
 * Fades a sprite's colour from _Color towards _Flash along a curve over _Time seconds, then
 * disables itself until Flash is called again.
 */
using UnityEngine;

public class FUISpriteFlash : MonoBehaviour 
{
	public FUISpriteBase	_Sprite;
	public Color			_Color;
	public Color			_Flash;
	public AnimationCurve	_FlashAnimation;
	public float			_Time;
	
	private float			_Progress;
	
	void Update() 
	{
		// With _Time 0.5, each second adds 2 to progress, which Clamp01 caps at 1.
		_Progress = Mathf.Clamp01( _Progress + Time.deltaTime / _Time );
			
		_Sprite.ChangeColor( Color.Lerp( _Color , _Flash , _FlashAnimation.Evaluate(_Progress) ) );

		if ( _Progress >= 1f )
		{
			enabled = false;
		}
	}

	public void Flash()
	{
		enabled = true;
		_Progress = 0f;
		Update();
	}
	
	public void Flash(Color color)
	{
		_Flash = color;
		Flash();
	}
}
