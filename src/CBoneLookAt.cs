using UnityEngine;

public class CBoneLookAt : MonoBehaviour
{
    public Transform     _Joint;
    public Transform     _End;
    public Transform     _Target;

    bool                 _Initialized;
    Vector3              _Bone;
    Quaternion           _Rotation;

    public void Init()
    {
        if ( _Initialized )
            return;

        // The rest direction is captured once, flattened to the XY plane, and FromToRotation uses
        // it as the reference.
        _Bone = (_End.position - _Joint.position).WithZ(0f);
        _Rotation = _Joint.rotation;

        _Initialized = true;
    }

    public void FixedUpdate()
    {
        Init();
        Solve();
    }

    void Solve()
    {
        Vector3 target = (_Target.position - _Joint.position).WithZ(0f);

        // The rotation is set in world space, turning the rest rotation from the rest direction to
        // the target, so it replaces any earlier rotation.
        _Joint.rotation = Quaternion.FromToRotation(_Bone, target) * _Rotation;
    }
}
