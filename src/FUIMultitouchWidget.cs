using UnityEngine;

/// <summary>
/// Base for widgets that FUIRoot feeds by touches; a widget that locks a finger gets that finger's
/// later positions until it is lifted.
/// </summary>
public class FUIMultitouchWidget : MonoBehaviour
{
	/// <summary>
	/// Returns true to keep the touching finger; by default no finger is kept.
	/// </summary>
	public virtual bool Lock(Vector3 position)
	{
		return false;
	}

	public virtual void OnLockedTouch(Vector3 position)
	{
	}

	public virtual void Unlock()
	{
	}

	public virtual void OnTouch()
	{
	}
}
