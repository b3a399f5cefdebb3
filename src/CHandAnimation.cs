/*
 * Pulses a hand and its rays by looping two scale curves each fixed step while enabled, and fades
 * the listed sprites in or out as a coroutine. Reset returns both scales and the sprite colour to
 * their rest state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CHandAnimation : MonoBehaviour 
{
  public Transform _Hand;
  public Transform _Rays;
  public List<FUISpriteBase> _Sprites;
  public AnimationCurve _HandScaleAnimation;
  public AnimationCurve _RaysScaleAnimation;
  public float _FadeTime;
  public float _ScaleTime;

  private bool _Animate;
  private float _ScalePhase;

  public void Reset()
  {
    _Animate = false;
    _ScalePhase = 0f;
    _Hand.transform.localScale = Vector3.one;
    _Rays.transform.localScale = Vector3.one;

    foreach (var sprite in _Sprites)
      sprite.ChangeColor(Color.white);
  }

  void FixedUpdate()
  {
    if (_Animate)
    {
      // The phase wraps at 1, so the curves loop every _ScaleTime seconds; with _ScaleTime 2 and a
      // 0.02 step, one cycle takes 100 fixed steps.
      _ScalePhase = (_ScalePhase + Time.fixedDeltaTime / _ScaleTime) % 1f;
      var handScale = _HandScaleAnimation.Evaluate(_ScalePhase);
      var raysScale = _RaysScaleAnimation.Evaluate(_ScalePhase);
      _Hand.transform.localScale = new Vector3(handScale, handScale, 1f);
      _Rays.transform.localScale = new Vector3(raysScale, raysScale, 1f);
    }
  }

  public IEnumerator Fade(bool fadeIn)
  {
    float phase = 0f;

    while (phase < 1f)
    {
      phase = CUtils.UpdateProgress(phase, _FadeTime);
      foreach (var sprite in _Sprites) 
        sprite.ChangeColor(CUtils.WithAlpha(Color.white, fadeIn ? phase : (1f - phase)));
      yield return 0;
    }
  }

  public void SetAnimation(bool animate)
  {
    // Reset runs first because it clears _Animate, so enabling always restarts from phase 0, while
    // disabling leaves the current scale in place.
    if (animate)
      Reset();

    _Animate = animate;
  }
}
