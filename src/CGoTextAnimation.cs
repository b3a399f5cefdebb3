/*
 * Plays the one-shot go pop: Animate plays the sound, shows the object, fades and scales the text
 * by curves over _Time, then hides the object again.
 */
using UnityEngine;
using System.Collections;

public class CGoTextAnimation : MonoBehaviour
{
    public FUIPlane         _Text;
    public float            _Time;
    public AnimationCurve   _PopAnimation;
    public AnimationCurve   _FadeAnimation;

    public void Init()
    {
        if ( _Initialized ) {
            return;
        }
        // The base size is taken once, so scaling is always relative to the original size; for
        // example, a curve value of 0.5 halves both sides.
        _BaseSize       = new Vector2( _Text._Width, _Text._Height );
        _Initialized    = true;
    }

    public IEnumerator Animate()
    {
        Init();

        AudioController.Play( "go" );

        gameObject.SetActive( true );

        float phase = 0.0f;
        while ( phase < 1.0f )
        {
            phase = CUtils.UpdateProgress( phase, _Time );
            _Text.ChangeColor(
                CUtils.WithAlpha(
                    Color.white,
                    _FadeAnimation.Evaluate( phase ) ) );
            float scale = _PopAnimation.Evaluate( phase );
            _Text.SetSize( _BaseSize.x * scale, _BaseSize.y * scale );
            yield return 0;
        }

        gameObject.SetActive( false );
    }

    bool    _Initialized;
    Vector2 _BaseSize;
}
