/*
 * Turns a label's source text into displayed text according to its mode. Measurements come from
 * TextSize helpers cached per font and character-size pair, each backed by its own TextMesh child
 * of this object. OnDestroy releases every helper.
 */
using System.Collections.Generic;
using UnityEngine;

public class FUILabelMeasurement : MonoBehaviour
{
	/// <summary>
	/// One cache entry, keyed by font and character size.
	/// </summary>
	private class FUICachedTextSize
	{
		public Font _Font;
		public float _CharSize;
		public TextSize _TextSize;
	}

	private List<FUICachedTextSize> _Cache = new List<FUICachedTextSize>();

	public void UpdateText(FUILabel label)
	{
		TextSize text_size = GetTextSize(label);
		switch (label._Mode)
		{
			case FUILabel.EMode.NONE: label._TextMesh.text = label._Text; break;
			case FUILabel.EMode.CLAMP: ClampText(label, text_size); break;
			case FUILabel.EMode.WRAP: WrapText(label, text_size); break;
		}
	}
	
	private TextSize GetTextSize(FUILabel label)
	{
		foreach (FUICachedTextSize size in _Cache)
		{
			// A linear search with exact float equality, so slightly different character sizes get
			// separate entries.
			if (size._Font == label._TextMesh.font && size._CharSize == label._TextMesh.characterSize)
			{
				return size._TextSize;
			}
		}
		// A new pair gets a hidden measuring TextMesh parented here at the local origin, named
		// after font and size.
		GameObject go = new GameObject();
		go.name = string.Format("{0} ({1})", label._TextMesh.font.name, label._TextMesh.characterSize);
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		TextMesh textmesh = go.AddComponent<TextMesh>();
		textmesh.font = label._TextMesh.font;
		textmesh.characterSize = label._TextMesh.characterSize;
		FUICachedTextSize cached_size = new FUICachedTextSize() { _Font=label._TextMesh.font, _CharSize=label._TextMesh.characterSize, _TextSize=new TextSize(textmesh) };
		_Cache.Add(cached_size);
		return cached_size._TextSize;
	}

	private void ClampText(FUILabel label, TextSize textSize)
	{
		// Text that fits is shown whole. Otherwise the ellipsis width is reserved: a width of 100
		// with a 12-wide ellipsis clamps the text to 88 and then appends the ellipsis.
		float text_width = textSize.GetTextWidth(label._Text);
		if (text_width > label._Width)
		{
			float ellipsis_width = textSize.GetTextWidth(label._EllipsisString);
			if (label._Width - ellipsis_width > 0f)
			{
				string clamped = textSize.GetClampedText(label._Width - ellipsis_width, label._Text);
				label._TextMesh.text = clamped + label._EllipsisString;
			}
			else
			{
				// When the ellipsis alone fills the width, the label shows nothing.
				label._TextMesh.text = string.Empty;
			}
		}
		else
		{
			label._TextMesh.text = label._Text;
		}
	}

	private void WrapText(FUILabel label, TextSize textSize)
	{
		label._TextMesh.text = textSize.GetWrappedText(label._Text, label._Width);
	}
	
	public void OnDestroy()
	{
		// Destroys each helper and empties the cache so no entry points at a released helper.
		foreach (FUICachedTextSize size in _Cache)
		{
			size._TextSize.Destroy();
		}
		_Cache.Clear();
	}
}
