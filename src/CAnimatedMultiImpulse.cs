/*
 * Keeps a value that jumps on each Impulse and relaxes later. Impulse sets a clamped target, and
 * FixedUpdate eases _Value toward it. Once _ImpulseTime has passed, FixedUpdate decays the target
 * back to zero.
 */
using UnityEngine;

public class CAnimatedMultiImpulse : MonoBehaviour
{
    public float               _Damping;
    public float               _ImpulseDamping;
    public float               _ImpulseTime;

    float _Value;
    float _Impulse;
    float _Phase;

    public void Init()
    {
        _Phase = 1f;
    }

    void FixedUpdate()
    {
        _Phase = Mathf.Clamp01(_Phase + Time.fixedDeltaTime / _ImpulseTime);

        if ( _Phase >= 1f )
            _Impulse = Mathf.Lerp(_Impulse, 0f, Time.fixedDeltaTime / _ImpulseDamping);

        _Value = Mathf.Lerp(_Value, _Impulse, Time.fixedDeltaTime / _Damping);
    }

    public void Impulse(float amount)
    {
        _Phase = 0f;
        // Impulses stack on the current value and are capped at 1; e.g. a value of 0.7 plus 0.5
        // gives a target of 1.
        _Impulse = Mathf.Clamp01(_Value + amount);
    }

    public float GetValue()
    {
        return _Value;
    }
}
