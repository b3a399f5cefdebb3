/*
 * Turns raw input into per-frame queries. UpdateState, called once per frame, rebuilds the tracked
 * finger list from Unity touches and records at most one swipe direction. LateUpdate remembers the
 * tap zone's pressed state, so GetTapDown sees only a new press. BlockInput affects only the tap
 * and back queries.
 */
using System.Collections.Generic;
using UnityEngine;

public class CInputManager : MonoBehaviour
{
  public FUIButton _TapZone;

  public float _ScreenWidth;
  public float _SwipeDistance;

  private float _ScreenToWorldScale;
  private bool _TapZoneWasPressed;
  private bool _Blocked;

  private List<CInputTouch> _Touches = new List<CInputTouch>(10);
  
  private Vector2 _Swipe;
  private float _SwipeDistanceSqr;

  private class CInputTouch
  {
    public bool _Active;
    public int _ID;
    public bool _Used;
    public bool _SwipeDone;
    public Vector2 _StartPosition;
    public Vector2 _Position;

    public void Init(int id, Vector2 position)
    {
      _ID = id;
      _Active = true;
      _SwipeDone = false;

      _StartPosition = position;
      _Position = _StartPosition;
    }
  }

  public void Init()
  {
    // Converts pixels to world units, so _SwipeDistance is in world units; _ScreenWidth 10 on a
    // 1000-pixel screen gives 0.01, so a distance of 1 needs 100 pixels.
    _ScreenToWorldScale = _ScreenWidth / Screen.width;
    _SwipeDistanceSqr = _SwipeDistance * _SwipeDistance;
  }

  public void UpdateState()
  {
    _Swipe.x = 0f;
    _Swipe.y = 0f;

    // Touches not reported again this frame, including ended or cancelled ones, stay unused and
    // are freed below for reuse by AddTouch.
    foreach (var touch in _Touches)
      touch._Used = false;

    HandleMouse();
    HandleMobile();

    foreach (var touch in _Touches)
      if (!touch._Used)
        touch._Active = false;
  }

  void LateUpdate()
  {
    _TapZoneWasPressed = _TapZone.IsPressed();
  }

  public bool GetTapDown()
  {
    // A tap is Space, or a zone press that was not pressed at the previous LateUpdate, so holding
    // the zone counts only once.
    return !_Blocked && (Input.GetKeyDown(KeyCode.Space) || (!_TapZoneWasPressed && _TapZone.IsPressed()));
  }

  public bool GetBackDown()
  {
    return !_Blocked && Input.GetKeyDown(KeyCode.Escape);
  }

  public Vector2 GetSwipe()
  {
    return _Swipe;
  }

  public void BlockInput(bool block)
  {
    _Blocked = block;
  }

  private CInputTouch GetTouch(int id)
  {
    foreach (var touch in _Touches)
      if ((touch._Active) && (touch._ID == id))
        return touch;

    return null;
  }

  private CInputTouch AddTouch()
  {
    CInputTouch touch = null;

    foreach (var item in _Touches)
    {
      if (!item._Active)
      {
        touch = item;
        break;
      }
    }

    if (touch == null)
    {
      touch = new CInputTouch();
      _Touches.Add(touch);
    }

    return touch;
  }

  private void HandleMouse()
  {
  }

  private void HandleMobile()
  {
    for(int i = 0; i < Input.touchCount; i++) 
    {
      var touch = Input.GetTouch(i);

      if ((touch.phase == TouchPhase.Began) || (touch.phase == TouchPhase.Moved) || (touch.phase == TouchPhase.Stationary))
      {
        var inputTouch = GetTouch(touch.fingerId);

        if (inputTouch == null) 
        {
          inputTouch = AddTouch();
          inputTouch.Init(touch.fingerId, touch.position * _ScreenToWorldScale);
        }

        if (inputTouch != null) 
        {
          inputTouch._Used = true;
          inputTouch._Position = touch.position * _ScreenToWorldScale;
          // Each finger yields at most one swipe, and _Swipe is cleared at the start of every
          // UpdateState, so it lasts one frame; if several fingers swipe in the same frame, the
          // last one wins.
          if (!inputTouch._SwipeDone)
          {
            var delta = inputTouch._Position - inputTouch._StartPosition;
            if (delta.sqrMagnitude > _SwipeDistanceSqr)
            {
              inputTouch._SwipeDone = true;
              // The steeper axis wins and the result is a unit step; a purely vertical move
              // divides by zero, giving an infinite ratio, so it counts as vertical.
              if (Mathf.Abs(delta.y / delta.x) > 1f)
              {
                _Swipe.x = 0f;
                _Swipe.y = delta.y > 0f ? 1 : -1;
              }
              else
              {
                _Swipe.x = delta.x > 0f ? 1 : -1;
                _Swipe.y = 0f;
              }
            }
          }
        }
      }
    }
  }
}
