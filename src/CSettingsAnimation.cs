/*
 * Shows and hides the settings panel. FixedUpdate moves _Phase toward 1 while visible and toward 0
 * while hidden, slides the title between _Flight.x and _Flight.y along _FlightAnimation, and fades
 * the logo and tap-to-play text out as the panel comes in. Show and Hide also drop or pull the
 * four hanging option strings, so Init must run first to set them up.
 */
using UnityEngine;

public class CSettingsAnimation : CInteractionBase
{
	public FUISpriteBase _Fade;
	public FUIPlane _Text;
	public float _PeriodVisible;
	public float _PeriodInvisible;
	public AnimationCurve _FlightAnimation;
	public Vector2 _Flight;
	public CStringAnimation _SoundString;
	public CStringAnimation _MusicString;
	public CStringAnimation _RateString;
	public CStringAnimation _MailString;
	
	private bool _IsVisible = false;
	private float _Phase = 0.0f;

	public void Init()
	{
		gameObject.SetActive(true);

		_SoundString.Init();
		_MusicString.Init();
		_RateString.Init();
		_MailString.Init();

		_Text.transform.position = CUtils.WithY(_Text.transform.position, _Flight.x);
	}
	
	void FixedUpdate() 
	{
		bool update = false;

		if (_IsVisible)
		{
			// The flag is taken from the phase before it advances, so the frame that reaches 1 or
			// 0 still applies the final pose before updates stop.
			update = _Phase < 1.0f;
			_Phase = CUtils.UpdateProgress(_Phase, _PeriodVisible);
		}
		else
		{
			update = _Phase > 0.0f;
			_Phase = CUtils.UpdateProgress(_Phase, -_PeriodInvisible);
		}

		if (update)
		{
			_Text.transform.position = CUtils.WithY(_Text.transform.position, Mathf.Lerp(_Flight.x, _Flight.y, _FlightAnimation.Evaluate(_Phase)));
			_GameLogic._LogoText.SetAlpha(1.0f - _Phase);
			_GameLogic._TapToPlay.SetAlpha(1.0f - _Phase);
		}
	}

	public void Show()
	{
		_IsVisible = true;

		_SoundString.Drop();
		_MusicString.Drop();
		_RateString.Drop();
		_MailString.Drop();
	}
	
	public void Hide()
	{
		_IsVisible = false;

		_SoundString.Pull();
		_MusicString.Pull();
		_RateString.Pull();
		_MailString.Pull();
	}

	public bool IsVisible()
	{
		return _IsVisible;
	}
}
