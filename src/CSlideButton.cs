/*
 * Drives an on/off slide switch whose _Progress runs from 0 (off) to 1 (on). Dragging moves the
 * knob directly, releasing animates it to the nearer end, and a click animates it to the opposite
 * end. The knob position and the cross-fade of the two backgrounds are all derived from _Progress
 * in UpdateElements. Entering ON or OFF, whether after an animation or through Set, reports the
 * new value through _OnCheckedChanged.
 */
using UnityEngine;

public class CSlideButton : CScrollWidget
{
    public enum EState
    {
        ON,
        OFF,
        DRAG,
        ANIMATION_ON,
        ANIMATION_OFF
    }

    public FUISpriteBase _OnBackground;
    public FUISpriteBase _OffBackground;
    public FUISpriteBase _Slider;
    public FUIEventHandler _OnCheckedChanged;

    EState _State;
    float _Progress;

    public float _AnimationTime = 0.2f;
    public float _DragDamping = 0.3f;
    public float _Slide = 40f;

    void Update()
    {
        switch (_State)
        {
            case EState.ON:
                break;
            case EState.OFF:
                break;
            case EState.DRAG:
                break;
            case EState.ANIMATION_ON:
                // With the default 0.2 s, a full move from 0 to 1 takes 0.2 s; starting at 0.6
                // takes 0.08 s.
                _Progress = Mathf.Clamp01(_Progress + Time.deltaTime / _AnimationTime);
                UpdateElements();
                if (_Progress >= 1f)
                    ChangeState(EState.ON);
                break;
            case EState.ANIMATION_OFF:
                _Progress = Mathf.Clamp01(_Progress - Time.deltaTime / _AnimationTime);
                UpdateElements();
                if (_Progress <= 0f)
                    ChangeState(EState.OFF);
                break;
        }
    }

    /// <summary>
    /// Only ON and OFF send the checked-changed message; the drag and animation states are entered
    /// silently.
    /// </summary>
    public void ChangeState(EState newState)
    {
        switch (newState)
        {
            case EState.ON:
                FUIRoot.SendMessage(_OnCheckedChanged, true);
                break;
            case EState.OFF:
                FUIRoot.SendMessage(_OnCheckedChanged, false);
                break;
            case EState.DRAG:
                break;
            case EState.ANIMATION_ON:
                break;
            case EState.ANIMATION_OFF:
                break;
        }
        _State = newState;
    }

    void UpdateElements()
    {
        // Knob x runs from -_Slide / 2 at off to +_Slide / 2 at on, so the default 40 gives -20 to
        // 20, while the on background fades in as the off one fades out.
        _Slider.transform.localPosition = CUtils.WithX(_Slider.transform.localPosition, _Slide * (_Progress - 0.5f));

        _OnBackground.ChangeColor(CUtils.WithAlpha(_OnBackground._Color, _Progress));
        _OffBackground.ChangeColor(CUtils.WithAlpha(_OffBackground._Color, 1f - _Progress));

        _OnBackground.gameObject.SetActive(_Progress > 0f);
        _OffBackground.gameObject.SetActive(_Progress < 1f);
    }

    public override void StartDrag()
    {
        base.StartDrag();
        if (_State == EState.ON || _State == EState.OFF) 
            ChangeState(EState.DRAG);
    }

    public override void EndDrag()
    {
        base.EndDrag();
        // Progress of exactly 0.5 settles to on.
        if (_State == EState.DRAG)
            ChangeState(_Progress < 0.5f ? EState.ANIMATION_OFF : EState.ANIMATION_ON);
    }

    public override void Drag(Vector2 delta)
    {
        base.Drag(delta);
        // A drag of 40 with _Slide 40 and _DragDamping 0.3 moves the knob by 0.3 of its travel,
        // clamped to 0..1.
        _Progress = Mathf.Clamp01(_Progress + (delta.x / _Slide) * _DragDamping);
        UpdateElements();
    }

    public override void Click()
    {
        base.Click();
        // Progress of exactly 0.5 animates to on.
        ChangeState(_Progress > 0.5f ? EState.ANIMATION_OFF : EState.ANIMATION_ON);
    }

    public void Set(bool on)
    {
        if (on)
        {
            _Progress = 1f;
            UpdateElements();
            ChangeState(EState.ON);
        }
        else
        {
            _Progress = 0f;
            UpdateElements();
            ChangeState(EState.OFF);
        }
    }
}
