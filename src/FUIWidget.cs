using UnityEngine;

/// <summary>
/// Base for widgets FUIRoot routes mouse events to; every handler does nothing by default.
/// </summary>
public class FUIWidget : MonoBehaviour
{
	// Is the widget currently in a drag state
	[HideInInspector]
	public bool _Dragging;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public virtual void OnPress(bool pressed) 
	{
	}
	
	public virtual void OnSelect(bool selected)
	{
	}
	
	public virtual void	OnClick()
	{
	}
	
	public virtual void	OnDragStart()
	{
	}
	
	public virtual void OnDragEnd()
	{
	}
	
	public virtual void	OnDrag(Vector2 delta)
	{
	}
	
	/// <summary>
	/// Selectable by default; FUIRoot moves selection to a widget only when this is true.
	/// </summary>
	public virtual bool	IsSelectable()
	{
		return true;
	}
}
