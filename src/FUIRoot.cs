using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lightweight UI system for managing gui widget interactions
/// </summary>
public class FUIRoot : MonoBehaviour
{
	// The FUICamera is the camera that is associated with the UI, whether in world space or in a 2x2 screen rect
	public FUICamera _Camera;
	// Game camera for mulitouch operations on game objects
	public Camera _GameCamera;

	private enum EState
	{
		READY,
		PRESSED,
	}

	private EState _State;
	private FUIWidget _Focus;
	private FUIWidget _Press;
	private FUIWidget _Selected;
	private Vector2	_LastDrag;

	private List<FUIWidget> _FocusWidgets = new List<FUIWidget>();
	private List<FUIWidget> _SelectWidgets = new List<FUIWidget>();
	private Dictionary<int, FUIMultitouchWidget> _LockedWidgets = new Dictionary<int, FUIMultitouchWidget>();
	private List<int> _UnusedLockedWidgetIds = new List<int>();

	public void Init()
	{
		// high-speed game loop
		Application.targetFrameRate = 60;

		// Initialize the FUI camera
		_Camera.Init();
	}

	// Updates the UI state machine
	private void Update()
	{
		switch (_State)
		{
			case EState.READY:
				HandleReady();
				break;
			case EState.PRESSED:
				HandlePressed();
				break;
		}

		// Add all locked widgets to collection of unused widget IDs
		foreach (var lockedWidget in _LockedWidgets)
                {
			// Every locked finger is first marked unused; touches still alive remove themselves
			// below, so whatever is left at the end of the frame is unlocked.
			_UnusedLockedWidgetIds.Add(lockedWidget.Key);
                }

		for (int i = 0; i < Input.touchCount; ++i)
		{
			// Get touch on index
			Touch touch = Input.GetTouch(i);

			// If the phase of touch is began, moved or still
			if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				// Process current touch
				ProcessMultitouch(touch.fingerId, touch.position);
			}

			// If the phase of touch ended or cancelled
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				// Remove current finger id from the unused locked widget IDs collection
				_UnusedLockedWidgetIds.Remove(touch.fingerId);

				// Unlock widget for current finger ID
				UnlockWidget(touch.fingerId);
			}
                }

		if (_UnusedLockedWidgetIds.Count > 0)
                {
			// Unlock unused locked widgets
			foreach (var unusedLockedWidgetId in _UnusedLockedWidgetIds)
                                UnlockWidget(unusedLockedWidgetId);

                        // Clear all unused locked widget ids
			_UnusedLockedWidgetIds.Clear();
                }
	}

	/// <summary>
	/// Routes one live touch: a finger already locked to a widget keeps feeding that widget,
	/// otherwise the UI layers and then the game layer are raycast for a new widget to lock.
	/// </summary>
	private void ProcessMultitouch(int touchId, Vector3 touchPosition)
	{
		// This touch's id is kept out of the collection of unused locked widgets
		// This method is only called for touches that still exist (began, moved or stationary)
		_UnusedLockedWidgetIds.Remove(touchId);

		Vector3 worldTouchPosition = _Camera.GetComponent<Camera>().ScreenToWorldPoint(touchPosition);
		Vector3 gameTouchPosition = _GameCamera.ScreenToWorldPoint(touchPosition);

		// Find the touch in locked widgets collection
		FUIMultitouchWidget lockedWidget;

		if (_LockedWidgets.TryGetValue(touchId, out lockedWidget))
		{
			// Widget found in the 31st layer
			if (lockedWidget.gameObject.layer == 31)
			{
				// Call the touch method on located widget (world position)
				lockedWidget.OnLockedTouch(worldTouchPosition); 
			}
			else
			{
				// Widget found in another layer
				// Call the touch method on located widget (game position)
				Debug.Log(String.Format("GAME {0} Layer {1}", lockedWidget.name, lockedWidget.gameObject.layer));
				lockedWidget.OnLockedTouch(gameTouchPosition);

			}

			// A locked finger never raycasts again, so it cannot start a second lock while it
			// holds one.
			return;
		}

		// A mask of int.MinValue has only bit 31 set, so this raycast hits layer 31 colliders
		// only; a zero direction makes it a point test.
		var hit = Physics2D.Raycast(worldTouchPosition, Vector2.zero, float.PositiveInfinity, int.MinValue);

		if (hit.collider != null)
		{
			var multitouchWidget = hit.collider.gameObject.GetComponent<FUIMultitouchWidget>();

			if (multitouchWidget != null)
			{
				if (multitouchWidget.Lock(worldTouchPosition))
				{
					// Add throws if this finger is already a key; the early return above keeps
					// that from happening for this first add.
					_LockedWidgets.Add(touchId, multitouchWidget);
				}

				multitouchWidget.OnTouch();
			}
                }

		// A mask of 1 hits only layer 0 in the game camera's space.
		hit = Physics2D.Raycast(gameTouchPosition, Vector2.zero, float.PositiveInfinity, 1);

		if (hit.collider != null)
		{
			var multitouchWidget = hit.collider.gameObject.GetComponent<FUIMultitouchWidget>();

			if (multitouchWidget != null)
			{
				// A finger that the UI raycast above already locked keeps that lock only.
				if (!_LockedWidgets.ContainsKey(touchId) && multitouchWidget.Lock(gameTouchPosition))
				{
					_LockedWidgets.Add(touchId, multitouchWidget);
				}

				multitouchWidget.OnTouch();
			}
		}
	}

	private void UnlockWidget(int touchId)
	{
		// Find the touch in locked widgets collection
		FUIMultitouchWidget lockedWidget;

		if (_LockedWidgets.TryGetValue(touchId, out lockedWidget))
		{
			// Widget found; unlock it
			lockedWidget.Unlock();

			// Remove found widget from the collection of locked widgets
			// NOTE: we are removing by KEY not VALUE!
			_LockedWidgets.Remove(touchId);
		}
	}

	/// <summary>
	/// Leaving PRESSED releases the press, clicks, moves selection to the focused widget if
	/// selectable, and ends the drag; entering PRESSED records the drag start point and runs one
	/// pressed step at once.
	/// </summary>
	private void ChangeState(EState newState)
	{
		switch ( _State )
		{
			case EState.READY:	break;
			case EState.PRESSED:
				if ( _Press != null )
				{
					OnPress(false);
					OnClick();

					if ( _Focus.IsSelectable() )
					{
						_Selected = _Focus;
						GetWidgets(_Selected , _SelectWidgets);
						OnSelect(true);
					}

				}
				OnDragEnd();
				break;
		}

		switch ( newState )
		{
			case EState.READY:	break;
			case EState.PRESSED:
				// The drag start uses Camera.main, not the UI camera, so drag deltas are in the
				// main camera's world units.
				_LastDrag   = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				_Press    = null;
				HandlePressed();
				OnDragStart();
				break;
		}

		_State = newState;
	}

	private void HandleReady()
	{
		if( Input.GetMouseButtonDown(0) )
		{
			FUIWidget widget = GetWidget();
			
			if ( _Selected != null )
			{
				// Clicking a non-selectable widget keeps the current selection; clicking empty
				// space or another selectable widget clears it.
				if ( _Selected != widget )
				{
					if ( widget == null || widget.IsSelectable() )
					{
						OnSelect(false);
						_Selected = null;
					}
				}
			}
			
			if ( widget != null )
			{
				_Focus = widget;
				GetWidgets(_Focus , _FocusWidgets);
				ChangeState(EState.PRESSED);
			}
		}
	}
	
	private void HandlePressed()
	{
		FUIWidget widget = GetWidget();
		
		if ( _Press != null )
		{
			// The press follows the pointer: sliding off the focused widget releases it and
			// sliding back on presses it again.
			if ( widget != _Focus )
			{
				_Press = null;
				OnPress(false);
			}
		}
		if ( _Press == null )
		{
			if ( widget == _Focus )
			{
				_Press = widget;
				OnPress(true);
			}
		}
		
		if( Input.GetMouseButton(0) )
		{
			Vector2 position  = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			Vector2 delta  = position - _LastDrag;
		
			OnDrag(delta);
			
			_LastDrag = position;
		}
		else
		{
			ChangeState(EState.READY);
		}
	}
	
	private FUIWidget GetWidget()
	{
		Vector3 position  = _Camera.GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
		// Only layer 31 is hit, the same mask as the multitouch UI raycast.
		RaycastHit2D hitObject = Physics2D.Raycast( position, Vector2.zero , float.PositiveInfinity, int.MinValue );
		
		if ( hitObject.collider != null )
		{
			return hitObject.collider.gameObject.GetComponent<FUIWidget>();
		}
		return null;
	}
	
	private void GetWidgets(FUIWidget widget, List<FUIWidget> list)
	{
		list.Clear();
		// All FUIWidget components on the hit object share each event, so a textbox and other
		// widgets on one object all receive it.
		list.AddRange(widget.gameObject.GetComponents<FUIWidget>());
	}
	
	private void OnPress(bool pressed)
	{
		foreach ( FUIWidget widget in _FocusWidgets)
		{
			widget.OnPress(pressed);
		}
	}
	
	private void OnSelect(bool selected)
	{
		foreach ( FUIWidget widget in _SelectWidgets)
		{
			widget.OnSelect(selected);
		}
	}
	
	private void OnClick()
	{
		foreach ( FUIWidget widget in _FocusWidgets)
		{
			// A widget that marks itself as dragging cancels the click for every widget on the
			// object.
			if( widget._Dragging )
				return;
		}
		foreach ( FUIWidget widget in _FocusWidgets)
		{
			widget.OnClick();
		}
	}
	
	private void OnDragStart()
	{
		foreach ( FUIWidget widget in _FocusWidgets)
		{
			// The flag is reset at each drag start; widgets set it themselves while dragging.
			widget._Dragging = false;
			widget.OnDragStart();
		}
	}
	
	private void OnDragEnd()
	{
		foreach ( FUIWidget widget in _FocusWidgets)
		{
			widget.OnDragEnd();
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		foreach ( FUIWidget widget in _FocusWidgets)
		{
			widget.OnDrag(delta);
		}
	}
	
	public static void SendMessage(FUIEventHandler handler)
	{
		if(handler != null && handler._Target != null)
		{
			if( string.IsNullOrEmpty(handler._Method) )
			{
				Debug.LogError("FUIEventHandler, method is null or empty!");
			} else 
			{
 		   	handler._Target.SendMessage(handler._Method);
			}
		}
	}
	
	public static void SendMessage(FUIEventHandler handler, object param)
	{
		if(handler != null && handler._Target != null)
		{
			if( string.IsNullOrEmpty(handler._Method) )
			{
				Debug.LogError("FUIEventHandler, method is null or empty!");
			} else if( handler._Target.activeSelf == true )
			{
 		   	handler._Target.SendMessage(handler._Method, param);
			}
		}
	}
}
