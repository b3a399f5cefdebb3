/// <summary>
/// Point of a rectangle that is placed on the object's origin.
/// </summary>
public enum EAnchor
{
	CENTER,
	TOP_LEFT,
	TOP,
	TOP_RIGHT,
	LEFT,
	RIGHT,
	BOTTOM_LEFT,
	BOTTOM,
	BOTTOM_RIGHT,
}
