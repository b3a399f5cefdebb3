/*
 * Plays a one-shot pop of a text plane. Animate records the plane's base size once, re-activates
 * the object and starts a coroutine. The coroutine fades and scales the plane by two curves over
 * _Period, then hides the object.
 */
using System.Collections;
using UnityEngine;

public class CTextAnimation : MonoBehaviour
{
    public FUIPlane          _Text;
    public float             _Period;
    public AnimationCurve    _FadeAnimation;
    public AnimationCurve    _PopAnimation;

    bool                     _Initialized;
    Vector2                  _BaseSize;

    public void Init()
    {
        if (_Initialized)
            return;

        _BaseSize = new Vector2(_Text._Width, _Text._Height);
        _Initialized = true;
    }

    public void Animate()
    {
        Init();

        // Turning the object off and on restarts it even if it was active. Deactivating it also
        // stops any coroutine still running on it, so a new call replaces the old one.
        gameObject.SetActive(false);
        gameObject.SetActive(true);

        StartCoroutine(AnimateWorker());
    }

    IEnumerator AnimateWorker()
    {
        float phase = 0f;
        while ( phase < 1f )
        {
            phase = CUtils.UpdateProgress(phase, _Period);

            _Text.ChangeColor(Color.white.WithAlpha(_FadeAnimation.Evaluate(phase)));

            float scale = _PopAnimation.Evaluate(phase);
            _Text.SetSize(_BaseSize.x * scale, _BaseSize.y * scale);
            yield return 0;
        }

        gameObject.SetActive(false);
    }
}
