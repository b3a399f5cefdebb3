/*
 * Plays an animation curve as a damped value: Impulse restarts the curve, FixedUpdate steps it
 * over _ImpulseTime seconds, and GetValue returns the smoothed result.
 */
using UnityEngine;

public class CAnimatedImpulse : MonoBehaviour
{
    public float               _Damping;
    public AnimationCurve      _ImpulseAnimation;
    public float               _ImpulseTime;

    float _Value;
    float _Phase;

    public void Init()
    {
        // Phase 1 parks the curve at its end, so nothing plays until Impulse is called.
        _Phase = 1f;
    }

    void FixedUpdate()
    {
        _Phase = Mathf.Clamp01(_Phase + Time.fixedDeltaTime / _ImpulseTime);

        float targetValue = _ImpulseAnimation.Evaluate(_Phase);

        _Value = Mathf.Lerp(_Value, targetValue, Time.fixedDeltaTime / _Damping);
    }

    public void Impulse()
    {
        _Phase = 0f;
    }

    public float GetValue()
    {
        return _Value;
    }
}
