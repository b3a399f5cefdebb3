/*
 * Positions a tree of layout nodes. Layout places a node at an anchor point on its parent's
 * rectangle plus _Offset, then recurses into its children, so parents always move before the
 * children that read their position. _Dimensions is a rectangle relative to the node's own
 * position. Context-menu helpers link parents and children in the editor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FUILayout : MonoBehaviour
{
	public FUILayout _Parent;
	public EAnchor _Anchor;
	public List<FUILayout> _Children;
	public Vector2 _Offset;

	/// <summary>
	/// The rectangle, relative to transform.position, that children anchor to and the gizmo draws.
	/// </summary>
	public Rect _Dimensions;

	[ContextMenu("Layout")]
	public virtual void Layout()
	{
		if (_Parent != null)
		{
			Vector2 pos = _Parent.GetPosition(_Anchor);
			// Only x and y come from the layout; the node keeps its own z.
			transform.position = new Vector3(pos.x + _Offset.x, pos.y + _Offset.y, transform.position.z);
		}
		foreach (FUILayout child in _Children)
		{
			child.Layout();
		}
	}

	[ContextMenu("Set Parents")]
	public void SetParents()
	{
		foreach (FUILayout child in _Children)
		{
			child._Parent = this;
		}
	}

	[ContextMenu("Set Parents Recursively")]
	public void SetParentsRecursively()
	{
		foreach (FUILayout child in _Children)
		{
			child._Parent = this;
			child.SetParentsRecursively();
		}
	}

	[ContextMenu("Add To Parent")]
	public void AddToParent()
	{
		if (_Parent != null)
		{
			if (_Parent._Children.Contains(this)) Debug.LogWarning("Already Added!");
			else
			{
				_Parent._Children.Add(this);
				Debug.Log("Added");
			}
		}
	}

	public Vector2 GetPosition(EAnchor anchor)
	{
		// An inactive node hands the request to its parent, repeatedly, so anchors on hidden nodes
		// resolve on the nearest active ancestor.
		if (!gameObject.activeInHierarchy && _Parent != null) return _Parent.GetPosition(anchor);
		Vector3 offset = Vector3.zero;
		switch (anchor)
		{
			case EAnchor.CENTER: offset = _Dimensions.center; break;
			// For example, dimensions (0, -50, 200, 50) make TOP_LEFT (0, 0) and TOP_RIGHT (200,
			// 0) relative to the node.
			case EAnchor.TOP_LEFT: offset = new Vector3(_Dimensions.xMin, _Dimensions.yMax); break;
			case EAnchor.TOP: offset = new Vector3(_Dimensions.center.x, _Dimensions.yMax); break;
			case EAnchor.TOP_RIGHT: offset = new Vector3(_Dimensions.xMax, _Dimensions.yMax); break;
			case EAnchor.LEFT: offset = new Vector3(_Dimensions.xMin, _Dimensions.center.y); break;
			case EAnchor.RIGHT: offset = new Vector3(_Dimensions.xMax, _Dimensions.center.y); break;
			case EAnchor.BOTTOM_LEFT: offset = new Vector3(_Dimensions.xMin, _Dimensions.yMin); break;
			case EAnchor.BOTTOM: offset = new Vector3(_Dimensions.center.x, _Dimensions.yMin); break;
			case EAnchor.BOTTOM_RIGHT: offset = new Vector3(_Dimensions.xMax, _Dimensions.yMin); break;
		}
		return transform.position + offset;
	}

	private void OnDrawGizmosSelected()
	{
		if (_Dimensions.width > 0f && _Dimensions.height > 0f)
		{
			Gizmos.color = Color.grey;
			Gizmos.DrawWireCube(transform.position + new Vector3(_Dimensions.center.x, _Dimensions.center.y, 0f), new Vector3(_Dimensions.width, _Dimensions.height, 0f));
		}
	}
}
