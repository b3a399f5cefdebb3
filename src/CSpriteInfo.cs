/*
 * Serializable data for one atlas sprite: border widths, texel offset and size.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CSpriteInfo
{
	public string		_GUID;
	public float		_Left;
	public float		_Right;
	public float		_Bottom;
	public float		_Top;
	public Vector2		_Offset;
	public Vector2		_Dimensions;
}
