/*
 * Animates one cut-off piece of a brick flying to a target object, then destroys the piece. Init
 * must run before the Animate coroutine, because each frame reads the target, side and start size
 * that Init stores. During the flight the body turns a quarter turn and morphs toward a square of
 * equal area. An optional glow marks the cut edge.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CBrickPiece : MonoBehaviour
{
    public FUISpriteBase _Body;
    public FUISpriteBase _Glow;
    public float _FlyTime;

    private GameObject _Target;
    private bool _IsRight;
    private bool _ShowCut;
    private float _StartWidth;
    private float _StartHeight;
    private float _TargetDimension;


    public void Init(float width, float height, GameObject target, bool isRight, bool showCut)
    {
        _Body.SetSize(width, height);
        _Target = target;
        _IsRight = isRight;
        _ShowCut = showCut;
        _StartWidth = _Body._Width;
        _StartHeight = _Body._Height;
        // This is the side of a square with the same area: 40 by 10 gives 20, so the piece ends as
        // 20 by 20.
        _TargetDimension = Mathf.Sqrt(_StartWidth * _StartHeight);

        _Glow.gameObject.SetActive(_ShowCut);
    }

    public IEnumerator Animate()
    {
        var startPosition = transform.position;

        var phase = 0.0f;
        while (phase < 1.0f)
        {
            phase = CUtils.UpdateProgress(phase, _FlyTime);

            // Rotation finishes at two thirds of the flight and resizing at half, so the piece has
            // its final shape before it arrives.
            var fastPhase = Mathf.Clamp01(phase * 1.5f);
            var fasterPhase = Mathf.Clamp01(phase * 2.0f);

            transform.position = Vector3.Lerp(startPosition, CUtils.WithZ(_Target.transform.position, startPosition.z), phase);
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, Mathf.Lerp(0.0f, _IsRight ? -90 : 90, fastPhase));
            _Body.SetSize(Mathf.Lerp(_StartWidth, _TargetDimension, fasterPhase), Mathf.Lerp(_StartHeight, _TargetDimension, fasterPhase));

            if (_ShowCut)
            {
                _Glow.transform.localPosition = CUtils.WithX(_Glow.transform.localPosition, _IsRight ? -0.5f * _Body._Width : 0.5f * _Body._Width);
                _Glow.SetSize(10.0f + (1.0f - phase) * 10.0f, _Body._Height + 4.0f);
                _Glow.ChangeColor(CUtils.WithAlpha(_Glow._Color, 1.0f - phase));
            }

            yield return null;
        }

        Destroy(gameObject);
    }
}
