/*
 * Plays a scale-and-fade pop on an optional plane and an optional sprite. Init records their base
 * sizes, and SetPhase always scales from those sizes, so repeated plays don't compound. The
 * Animate coroutine drives the phase from 0 to 1 over _Time, one step per frame.
 */
using System.Collections;
using UnityEngine;

public class CBlopAnimation : MonoBehaviour
{
    public float _Time;
    public AnimationCurve _ScaleAnimation;
    public AnimationCurve _FadeAnimation;

    public FUIPlane _Plane;
    Vector2 _PlaneSize;

    public FUISpriteBase _Sprite;
    Vector2 _SpriteSize;

    public void Init()
    {
        if (_Plane != null)
        {
            _PlaneSize = new Vector2(_Plane._Width, _Plane._Height);
        }

        if (_Sprite != null)
        {
            _SpriteSize = new Vector2(_Sprite._Width, _Sprite._Height);
        }
    }

    /// <summary>
    /// Applies the curves at phase 0, so the first frame is in place before Animate starts.
    /// </summary>
    public void WarmUp()
    {
        SetPhase(0f);
    }

    public IEnumerator Animate()
    {
        var phase = 0f;
        while (phase < 1f)
        {
            phase = CUtils.UpdateProgress(phase, _Time);
            SetPhase(phase);
            yield return 0;
        }
    }

    void SetPhase(float phase)
    {
        var scale = _ScaleAnimation.Evaluate(phase);
        var fade = _FadeAnimation.Evaluate(phase);
        if (_Plane != null)
        {
            _Plane.SetSize(_PlaneSize.x * scale, _PlaneSize.y * scale);
            // Only the alpha is replaced by the fade curve; the plane's RGB stays unchanged.
            _Plane.ChangeColor(_Plane._Color.WithAlpha(fade));
        }
        if (_Sprite != null)
        {
            _Sprite.SetSize(_SpriteSize.x * scale, _SpriteSize.y * scale);
            _Sprite.ChangeColor(_Sprite._Color.WithAlpha(fade));
        }
    }
}
