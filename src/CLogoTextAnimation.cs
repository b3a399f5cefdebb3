/*
 * Animates the logo with coroutines: a one-way flight along a curve between two heights, and fades
 * in and out. The fade alpha is scaled by the level last set through SetAlpha, so an outside fade
 * caps both fades. FadeOut deactivates the object when it finishes.
 */
using UnityEngine;
using System.Collections;

public class CLogoTextAnimation : MonoBehaviour {

  public FUIPlane _Logo;
  public float _FlightTime;
  public AnimationCurve _FlightAnimation;
  public Vector2 _Flight;
  public float _FadeTime;
  private float _Alpha = 1f;

  public IEnumerator AnimateFlight()
  {
    var phase = 0f;

    while (phase < 1f)
    {
      phase = CUtils.UpdateProgress(phase, _FlightTime);
      // _Flight.x is the start height and _Flight.y the end height, blended by the curve value.
      _Logo.transform.position = _Logo.transform.position.WithY(Mathf.Lerp(_Flight.x, _Flight.y, _FlightAnimation.Evaluate(phase)));
      yield return 0;
    }
  }

  public IEnumerator FadeIn()
  {
    gameObject.SetActive(true);

    var phase = 0f;

    while (phase < 1f)
    {
      phase = CUtils.UpdateProgress(phase, _FadeTime);
      _Logo.ChangeColor(CUtils.WithAlpha(Color.white, phase * _Alpha));
      yield return 0;
    }
  }

  public IEnumerator FadeOut()
  {
    var phase = 0f;

    while (phase < 1f)
    {
      phase = CUtils.UpdateProgress(phase, _FadeTime);
      _Logo.ChangeColor(CUtils.WithAlpha(Color.white, (1f - phase) * _Alpha));
      yield return 0;
    }

    gameObject.SetActive(false);
  }

  public void SetAlpha(float alpha)
  {
    _Alpha = alpha;
    _Logo.ChangeColor(CUtils.WithAlpha(Color.white, _Alpha));
  }

}
