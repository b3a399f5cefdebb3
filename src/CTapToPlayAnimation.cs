/*
 * Animates a tap-to-play label. Fade is a coroutine that fades the text in or out over _FadeTime,
 * scaled by the alpha given to SetAlpha. Either way it ends by starting a looping scale pulse,
 * which FixedUpdate plays from _ScaleAnimation. Reset and DisableAnimation stop the pulse, and
 * Reset also restores unit scale.
 */
using System.Collections;
using UnityEngine;

public class CTapToPlayAnimation : MonoBehaviour
{
    public FUIPlane           _Text;
    public AnimationCurve     _ScaleAnimation;
    public float              _FadeTime;
    public float              _ScaleTime;

    bool                      _Animate;
    float                     _ScalePhase;
    float                     _Alpha = 1f;

    public void Reset()
    {
        _Animate = false;
        _ScalePhase = 0f;
        _Text.transform.localScale = Vector3.one;
    }

    void FixedUpdate()
    {
        if (_Animate)
        {
            // The modulo wraps the phase back into 0–1 so the curve loops; e.g. 0.98 plus 0.04
            // gives 0.02.
            _ScalePhase = (_ScalePhase + Time.fixedDeltaTime / _ScaleTime) % 1f;
            float scale = _ScaleAnimation.Evaluate(_ScalePhase);
            _Text.transform.localScale = new Vector3(scale, scale, 1f);
        }
    }

    public IEnumerator Fade(bool fadeIn)
    {
        float phase = 0f;
        while (phase < 1f)
        {
            phase = CUtils.UpdateProgress(phase, _FadeTime);
            float fadeAlpha = fadeIn ? phase : 1f - phase;
            _Text.ChangeColor(Color.white.WithAlpha(fadeAlpha * _Alpha));
            yield return 0;
        }

        Animate();
    }

    public void SetAlpha(float alpha)
    {
        _Alpha = alpha;
        _Text.ChangeColor(Color.white.WithAlpha(_Alpha));
    }

    public void Animate()
    {
        // Resetting first makes every pulse start from phase 0 at unit scale.
        Reset();
        _Animate = true;
    }

    public void DisableAnimation()
    {
        _Animate = false;
    }
}
