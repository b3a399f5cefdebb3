/*
 * Zooms an orthographic camera along a curve over _Time. OnResize stores the camera's current size
 * as the base, and each frame Animate sets the size to the curve value times that base.
 */
using System.Collections;
using UnityEngine;

public class CZoomAnimation : MonoBehaviour, IFUICameraListener
{
    public Camera              _Camera;
    public float               _Time;
    public AnimationCurve      _ZoomAnimation;

    float _BaseCameraSize;

    public void OnResize(Camera camera)
    {
        _BaseCameraSize = _Camera.orthographicSize;
    }

    public IEnumerator Animate()
    {
        float phase = 0f;
        while ( phase < 1f )
        {
            phase = CUtils.UpdateProgress(phase, _Time);
            // If OnResize has not run yet, the base is 0 and the camera size becomes 0.
            _Camera.orthographicSize = _ZoomAnimation.Evaluate(phase) * _BaseCameraSize;
            yield return 0;
        }
    }
}
