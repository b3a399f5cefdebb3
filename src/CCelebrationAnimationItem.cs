/*
 * Moves one celebration item along a throw arc whose duration comes from the parent's gravity, and
 * asks the parent to remove it when that time is up. Init must run before the first FixedUpdate,
 * which reads the parent and the timing values that Init sets.
 */
using UnityEngine;

public class CCelebrationAnimationItem : CInteractionBase
{
    public FUISpriteBase _Sprite;

    private CCelebrationAnimation _Animation;
    private Vector3 _StartPosition;
    private float _XPower;
    private float _YPower;
    private float _RotationSpeed;
    private float _Rotation;
    private float _Time;
    private float _ImpactTime;


    public void Init(CCelebrationAnimation animation, float size, float power, float rotationSpeed)
    {
        var originalSize = new Vector2(_Sprite._Width, _Sprite._Height);

        _Animation = animation;
        _Sprite.SetSize(originalSize.x * size, originalSize.y * size);
        _YPower = power;
        // This is the flight time of a vertical throw, 2 * power / gravity: power 10 and gravity
        // 20 give 1 second.
        _ImpactTime = _YPower * 2.0f / _Animation._Gravity;
        // The horizontal speed is chosen so that, after _ImpactTime, the item lands somewhere
        // inside the _PositionVariation range.
        _XPower = Random.Range((_Animation._PositionVariation.x - transform.localPosition.x) / _ImpactTime, (_Animation._PositionVariation.y - transform.localPosition.x) / _ImpactTime);

        _StartPosition = transform.localPosition;
        _RotationSpeed = rotationSpeed;
    }

    private void FixedUpdate()
    {
        _Time += Time.fixedDeltaTime;

        _Rotation = _RotationSpeed * _Time;

        var position = _StartPosition + new Vector3(_XPower * _Time, _Animation._ThrowAnimation.Evaluate(_Time / _ImpactTime) * _YPower);
        transform.localPosition = position;
        transform.localRotation = Quaternion.AngleAxis(_Rotation, Vector3.forward);


        if (_Time > _ImpactTime)
        {
            _Animation.Kill(this);
        }
    }

    public void SetAlpha(float alpha)
    {
        if (_Sprite._Color.a != alpha)
        {
            _Sprite.ChangeColor(CUtils.WithAlpha(_Sprite._Color, alpha));
        }
    }
}
