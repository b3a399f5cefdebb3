/*
 * On each camera resize, places the object at the viewport point _Position, shifted by _Offset's
 * local x and y when given, while keeping its own z.
 */
using UnityEngine;

public class FUIAnchor : MonoBehaviour, IFUICameraListener
{
    public Vector2 _Position;
    public Transform _Offset;

    public void OnResize(Camera camera)
    {
        if (_Offset != null)
            transform.position = CUtils.WithZ(CUtils.WithZ(_Offset.localPosition, 0f) + camera.ViewportToWorldPoint(new Vector3(_Position.x, _Position.y, 0f)), transform.position.z);
        else
            transform.position = CUtils.WithZ(camera.ViewportToWorldPoint(new Vector3(_Position.x, _Position.y, 0f)), transform.position.z);
    }
}
