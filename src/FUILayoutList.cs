/*
 * Stacks its active items downward from its own origin, then sizes its rectangle to enclose them
 * and places itself as a normal layout node.
 */
using System.Collections.Generic;
using UnityEngine;

public class FUILayoutList : FUILayout
{
	public List<FUILayout> _Items;
	float _Padding;

	[ContextMenu("Get Items")]
	public void GetItems()
	{
		// Collects direct children that have a FUILayout and orders them by object name.
		_Items.Clear();
		for (int i=0; i<transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			FUILayout layout = child.GetComponent<FUILayout>();
			if (layout != null)
			{
				_Items.Add(layout);
			}
		}
		_Items.Sort((FUILayout x, FUILayout y) => { return x.name.CompareTo(y.name); });
	}

	[ContextMenu("Layout")]
	public override void Layout()
	{
		int num_children = 0;
		float max_width = 0f;
		float height = 0f;
		for (int i=0; i<_Items.Count; i++)
		{
			FUILayout layout = _Items[i];
			if (!layout.gameObject.activeSelf) continue;
			// Each item is laid out first so its size is known before it is placed.
			layout.Layout();
			max_width = Mathf.Max(max_width, layout._Dimensions.width);
			layout.transform.localPosition = new Vector3(0f, -height, 0f);
			// Padding comes before every item with index above zero: heights 20 and 30 put the
			// second item at -20 - padding.
			height += (i > 0) ? _Padding + layout._Dimensions.height : layout._Dimensions.height;
			++num_children;
		}
		// The rectangle reaches down from the origin: yMax is 0 and yMin is minus the total
		// height.
		_Dimensions = new Rect(0f, -height, max_width, height);
		base.Layout();
	}
}
