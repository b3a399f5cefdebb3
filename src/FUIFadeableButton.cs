/*
 * A pressable widget whose sprite and label colours follow its press state and a combined opacity.
 * Update moves a fade value toward 1 or 0 over _FadeTime seconds while the component is enabled,
 * then turns itself off. FadeIn and FadeOut start that movement and switch the Collider2D, so the
 * button can't be hit while fading out. SetAlpha and SetExtraAlpha set opacity directly, and every
 * change ends in UpdateState, which repaints both visuals.
 */
using UnityEngine;

public class FUIFadeableButton : FUIWidget
{
	public FUISpriteBase _Sprite;
	public TextMesh _Label;

	public Color _NormalSpriteColor = Color.white;
	public Color _PressSpriteColor = Color.gray;
	public Color _NormalLabelColor = Color.white;
	public Color _PressLabelColor = Color.gray;

	public bool _Unselectable;
	public float _FadeTime;
	public bool _FadeToColor;
	public Color _FadeSpriteColor = Color.gray;
	public FUIEventHandler _OnClick;

	/// <summary>
	/// Opacity from the fade or from SetAlpha; _ExtraAlpha multiplies it as a separate factor.
	/// </summary>
	private float _Alpha;
	private float _ExtraAlpha = 1f;
	private bool _IsPressed;
	private bool _Enabled = true;

	private float _FadeProgress;
	private bool _FadeOut;

	private void UpdateState()
	{
		// The two factors multiply, so a half-faded button with extra alpha 0.5 is drawn at 0.25.
		float alpha = _Alpha * _ExtraAlpha;
		bool toActive = alpha != 0f;
		if (_Sprite != null)
		{
			if (_IsPressed)
			{
				// In fade-to-colour mode, alpha blends toward _FadeSpriteColor instead of making
				// the sprite transparent: alpha 1 gives the press colour, alpha 0.25 lands 75% of
				// the way to the fade colour.
				if (_FadeToColor) _Sprite.ChangeColor(Color.Lerp(_PressSpriteColor, _FadeSpriteColor, 1f-alpha));
				else _Sprite.ChangeColor(_PressSpriteColor.WithAlpha(alpha));
			}
			else
			{
                if (_FadeToColor) _Sprite.ChangeColor(Color.Lerp(_NormalSpriteColor, _FadeSpriteColor, 1f-alpha));
				else _Sprite.ChangeColor(_NormalSpriteColor.WithAlpha(alpha));
			}
			// The sprite is deactivated only at exactly zero alpha, including in fade-to-colour
			// mode.
			if (toActive != _Sprite.gameObject.activeSelf)
			{
				_Sprite.gameObject.SetActive(toActive);
			}
		}
		if (_Label != null)
		{
			// The label always fades through transparency, whatever _FadeToColor says.
			_Label.color = _IsPressed ? _PressLabelColor.WithAlpha(alpha) : _NormalLabelColor.WithAlpha(alpha);
			if (toActive != _Label.gameObject.activeSelf)
			{
				_Label.gameObject.SetActive(toActive);
			}
		}
	}

	/// <summary>
	/// Each frame moves progress by deltaTime/_FadeTime: a 0.5 s fade with a 0.1 s frame advances
	/// 0.2.
	/// </summary>
	private void Update()
	{
		if (_FadeOut)
		{
            _FadeProgress = Mathf.Clamp01(_FadeProgress - (Time.deltaTime / _FadeTime));
            // Turning the component off stops Unity calling Update; this frame still applies the
            // final value below.
            if (_FadeProgress <= 0f) enabled = false;
        }
        else
        {
            _FadeProgress = Mathf.Clamp01(_FadeProgress + (Time.deltaTime / _FadeTime));
            if (_FadeProgress >= 1f) enabled = false;
        }
		_Alpha = _FadeProgress;
		UpdateState();
	}

	public override void OnPress(bool pressed)
	{
		base.OnPress(pressed);
		_IsPressed = pressed;
		UpdateState();
	}

	public override void OnClick()
	{
		base.OnClick();
		FUIRoot.SendMessage(_OnClick);
	}
	
	public override bool IsSelectable()
	{
		return !_Unselectable;
	}

	public void SetAlpha(float alpha)
	{
		_Alpha = alpha;
		// Disabling cancels any running fade so Update won't overwrite this value. _FadeProgress
		// is untouched, so a later fade resumes from its old position.
		enabled = false;
		UpdateState();
	}

	public void SetExtraAlpha(float extraAlpha)
	{
		_ExtraAlpha = extraAlpha;
		UpdateState();
	}

	public void SetEnabled(bool enabled)
	{
		_Enabled = enabled;
		// The collider comes back only through FadeIn, which reads _Enabled.
		if (!enabled && GetComponent<Collider2D>().enabled) GetComponent<Collider2D>().enabled = false;
	}

	public void FadeOut(bool force=false)
	{
		// With force, progress jumps to the end, so the Update call below finishes at once and
		// disables the component.
		if (force) _FadeProgress = 0f;
		enabled = true;
        GetComponent<Collider2D>().enabled = false;
        _FadeOut = true;
        // Calling Update directly applies the first step in this frame instead of the next.
        Update();
    }

	public void FadeIn(bool force=false)
	{
		// Force jumps straight to fully visible.
		if (force) _FadeProgress = 1f;
		enabled = true;
        GetComponent<Collider2D>().enabled = _Enabled;
        _FadeOut = false;
        Update();
    }

	public void ChangeSpriteColor(Color color)
	{
		// Only the normal colour changes; the press colour stays as it was.
		_NormalSpriteColor = color;
		UpdateState();
	}
}
