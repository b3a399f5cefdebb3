/*
 * Scrolls its own transform along one axis, following drag deltas and coasting afterwards. Drag
 * deltas arrive between frames; each Update turns the frame's total into a velocity sample for
 * _DragHistory and then runs the state handler. While dragging, the position is the drag start
 * plus all accumulated drag, and any part beyond _Range is scaled down by _ExcessResistance. On
 * release the momentum becomes the average of the last four samples, decays each frame, and a
 * spring proportional to the overshoot pulls the content back into _Range.
 */
using UnityEngine;

public class CScrollview : CScrollWidget
{
    enum EState
    {
        READY,
        DRAG
    }

    public event System.Action _OnStartDrag;
    public event System.Action _OnEndDrag;
    public event System.Action<Vector2> _OnDrag;

    public Vector2 _Range;
    public float _MomentumDamping;
    public float _SpringStrength;
    float _ExcessResistance = 0.2f;   // how much the object resists dragging if it leaves the boundries

    EState _State = EState.READY;
    Vector3 _StartDragPosition;
    float _AccumulatedDrag = 0f;
    float _DeltaDrag = 0f;
    float _Momentum = 0f;
    /// <summary>
    /// Feeds the release momentum; it is cleared when a drag starts so velocities from before that
    /// drag do not count.
    /// </summary>
    CDragHistory _DragHistory = new CDragHistory();

    void Update()
    {
        // Samples even when no drag happened, so a pause before release adds zero samples and
        // weakens the momentum.
        _DragHistory.Add(_DeltaDrag / Time.deltaTime);

        switch (_State)
        {
            case EState.READY:
                HandleReady();
                break;
            case EState.DRAG:
                HandleDrag();
                break;
        }
        _DeltaDrag = 0f;
    }

    void HandleReady()
    {
        // Damps momentum by a fraction of Time.deltaTime * _MomentumDamping per frame, and the
        // spring pushes back at _SpringStrength units per second per unit of overshoot: 10 over
        // the top with strength 5 moves back at 50 units per second.
        _Momentum = Mathf.Lerp(_Momentum, 0f, Time.deltaTime * _MomentumDamping);
        float position = _Direction == EScrollDirection.HORIZONTAL ? transform.localPosition.x : transform.localPosition.y;
        float clamped = Mathf.Clamp(position, _Range.x, _Range.y);
        float excess = position - clamped;

        float newPosition = (_Direction == EScrollDirection.HORIZONTAL ? transform.localPosition.x : transform.localPosition.y) + (_Momentum - excess * _SpringStrength) * Time.deltaTime;

        transform.localPosition = _Direction == EScrollDirection.HORIZONTAL ? CUtils.WithX(transform.localPosition, newPosition) : CUtils.WithY(transform.localPosition, newPosition);
    }

    void HandleDrag()
    {
        float range = (_Direction == EScrollDirection.HORIZONTAL ? _StartDragPosition.x : _StartDragPosition.y) + _AccumulatedDrag;
        float clamped = Mathf.Clamp(range, _Range.x, _Range.y);
        float excess = range - clamped;

        // Inside the range the content follows the finger exactly; beyond it only 20 percent of
        // the extra drag shows.
        transform.localPosition = (_Direction == EScrollDirection.HORIZONTAL ? CUtils.WithX(transform.localPosition, clamped + excess * _ExcessResistance) : 
                                                                           CUtils.WithY(transform.localPosition, clamped + excess * _ExcessResistance));
    }

    void ChangeState(EState newState)
    {
        switch (newState)
        {
            case EState.READY:
                // Release momentum is the mean velocity of the last frames; very short drags
                // average fewer samples.
                _Momentum = _DragHistory.GetAverage();
                break;
            case EState.DRAG:
                _DragHistory.Clear();
                InitDrag();
                _Momentum = 0f;
                break;
        }
        _State = newState;
    }

    /// <summary>
    /// Rebuilds the drag origin at _Range.x and an accumulated offset that reproduces the current
    /// position under HandleDrag's resistance. With range (0,100) and position 110, the excess 10
    /// becomes 10 / 0.2 + 100 = 150, which HandleDrag turns back into 100 + 50 * 0.2 = 110;
    /// position -5 gives -25, back to -5. This lets a drag start mid-bounce without a jump.
    /// </summary>
    void InitDrag()
    {
        float position = _Direction == EScrollDirection.HORIZONTAL ? transform.localPosition.x : transform.localPosition.y;
        float clamped = Mathf.Clamp(position, _Range.x, _Range.y);
        float excess = position - clamped;

        _StartDragPosition = _Direction == EScrollDirection.HORIZONTAL ? CUtils.WithX(transform.localPosition, _Range.x) : CUtils.WithY(transform.localPosition, _Range.x);
        if (excess < 0f)
            _AccumulatedDrag = excess / _ExcessResistance;  // Offset the excess to take the resistance into account
        else if (excess > 0f)
            _AccumulatedDrag = excess / _ExcessResistance + (_Range.y - _Range.x);
        else
            _AccumulatedDrag = position - _Range.x;
    }

    public override void StartDrag()
    {
        if (_State == EState.READY)
        {
            ChangeState(EState.DRAG);
            if (_OnStartDrag != null) _OnStartDrag();
        }
    }

    public override void EndDrag()
    {
        if (_State == EState.DRAG)
        {
            ChangeState(EState.READY);
            if (_OnEndDrag != null) _OnEndDrag();
        }
    }

    public override void Drag(Vector2 delta)
    {
        float drag = _Direction == EScrollDirection.HORIZONTAL ? delta.x : delta.y;
        _DeltaDrag += drag;
        _AccumulatedDrag += drag;
        if (_OnDrag != null) _OnDrag(delta);
    }

    public void ChangeRange(float from, float to)
    {
        _Range = new Vector2(from, to);
        // Re-deriving the drag offset keeps the on-screen position unchanged when the range moves
        // during a drag.
        if (_State == EState.DRAG)
            InitDrag();
    }

    public float GetMomentum()
    {
        return _Momentum;
    }

    public void SetMomentum(float momentum)
    {
        _Momentum = momentum;
    }
}
