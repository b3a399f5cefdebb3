/*
 * Fakes a card flip by squashing the x scale through _RotationCurve and swapping which of two
 * objects is shown. _Progress is one full turn in [0,1): 0 shows the front face-on, 0.5 the back
 * face-on, and the back is visible between 0.25 and 0.75. Update advances _Progress by
 * Time.deltaTime / _RotationTime according to the state that Rotate, Stop, RotateToFront and
 * RotateToBack set, and callers poll IsRotatedToFront or IsRotatedToBack to learn when a one-way
 * turn has finished. SetFront, SetBack and UpdateElements redraw at once without changing the
 * state.
 */
using UnityEngine;

public class CRotator : MonoBehaviour
{
    public GameObject _Front;
    public GameObject _Back;
    public float _RotationTime;
    public AnimationCurve _RotationCurve;

    float _Progress;
    /// <summary>
    /// As ROTATE is the first enum member, a fresh instance spins continuously until another state
    /// is set.
    /// </summary>
    EState _State;

    enum EState
    {
        ROTATE,
        STOPPED,

        ROTATE_TO_FRONT,
        ROTATED_TO_FRONT,

        ROTATE_TO_BACK,
        ROTATED_TO_BACK,
    }

    void Update()
    {
        switch (_State)
        {
            case EState.ROTATE:
                _Progress = (_Progress + Time.deltaTime / _RotationTime) % 1f;
                UpdateState();
                break;
            case EState.ROTATE_TO_FRONT:
                {
                    float progress = _Progress + Time.deltaTime / _RotationTime;
                    // Finishes only when this frame's step crosses 1, then snaps to exactly 0;
                    // from 0.6 the turn goes through the back side's end and wraps to the front.
                    if (_Progress < 1f && progress >= 1f)
                    {
                        _Progress = 0f;
                        _State = EState.ROTATED_TO_FRONT;
                    }
                    else
                        _Progress = progress % 1f;
                }
                UpdateState();
                break;
            case EState.ROTATE_TO_BACK:
                {
                    float progress = _Progress + Time.deltaTime / _RotationTime;
                    // Stops only on the frame that crosses 0.5 and snaps there; if _Progress
                    // already starts past 0.5, it turns through the front before reaching the
                    // back.
                    if (_Progress < 0.5f && progress >= 0.5f)
                    {
                        _Progress = 0.5f;
                        _State = EState.ROTATED_TO_BACK;
                    }
                    else
                        _Progress = progress % 1f;
                }
                UpdateState();
                break;
        }
    }

    void UpdateState()
    {
        // Both ends are inclusive, so at exactly 0.25 or 0.75 the back side is the one shown.
        bool back = _Progress >= 0.25f && _Progress <= 0.75f;
        // SetActive is called only when the visibility actually has to change.
        if (_Front.activeSelf == back)
            _Front.SetActive(!back);
        if (_Back.activeSelf != back)
            _Back.SetActive(back);

        float x = 0f;
        if (back)
        {
            float backProgress = (_Progress - 0.25f) * 2f;
            x = _RotationCurve.Evaluate(backProgress);
        }
        else
        {
            float frontProgress = 0f;
            // Maps the front half onto the curve so that it runs continuously across the wrap at
            // 1: progress 0.75 gives 0, 0.9 gives 0.3, 0 gives 0.5 and 0.25 gives 1, matching the
            // back half where 0.5 also evaluates the curve at 0.5.
            if (_Progress > 0.25f)
                frontProgress = (_Progress - 0.75f) * 2f;
            else
                frontProgress = (_Progress + 0.25f) * 2f;
            x = _RotationCurve.Evaluate(frontProgress);
        }
        transform.localScale = CUtils.WithX(transform.localScale, x);
    }

    public void SetFront()
    {
        _Progress = 0f;
        UpdateState();
    }

    public void SetBack()
    {
        _Progress = 0.5f;
        UpdateState();
    }

    public void UpdateElements()
    {
        UpdateState();
    }

    public void Rotate()
    {
        _State = EState.ROTATE;
    }

    public void Stop()
    {
        _State = EState.STOPPED;
    }

    public void RotateToFront()
    {
        _State = EState.ROTATE_TO_FRONT;
    }

    public bool IsRotatedToFront()
    {
        return _State == EState.ROTATED_TO_FRONT;
    }

    public void RotateToBack()
    {
        _State = EState.ROTATE_TO_BACK;
    }

    public bool IsRotatedToBack()
    {
        return _State == EState.ROTATED_TO_BACK;
    }
}
