/*
 * Bends a two-bone chain in the XY plane so its end reaches a target. Init runs once and records
 * both bone vectors with Z dropped, their lengths and the rest rotations. FixedUpdate calls Init
 * and then Solve. Solve places the middle joint by building a triangle from the two bone lengths
 * and the target distance, bending toward the side that _BendRight picks. OnDrawGizmos repeats the
 * same math to draw the solved bones in red.
 */
using UnityEngine;

public class CSimplestIK : MonoBehaviour
{
    public Transform     _Target;
    public Transform     _Start;
    public Transform     _Joint;
    public Transform     _End;
    public bool          _BendRight;

    bool                 _Initialized;
    float                _Bone0Length;
    float                _Bone1Length;
    Vector3              _Bone0;
    Vector3              _Bone1;
    Quaternion           _StartRotation;
    Quaternion           _JointRotation;

    public void Init()
    {
        // Rest data is captured only once, so later Init calls from FixedUpdate and OnDrawGizmos
        // keep the first pose.
        if ( _Initialized )
            return;

        _Bone0 = (_Joint.position - _Start.position).WithZ(0f);
        _Bone1 = (_End.position - _Joint.position).WithZ(0f);

        _Bone0Length = _Bone0.magnitude;
        _Bone1Length = _Bone1.magnitude;

        _StartRotation = _Start.rotation;
        _JointRotation = _Joint.rotation;

        _Initialized = true;
    }

    public void FixedUpdate()
    {
        Init();
        Solve();
    }

    void Solve()
    {
        Vector3 target = (_Target.position - _Start.position).WithZ(0f);
        float targetLength = target.magnitude;
        // A target exactly on the start has no direction, so the current pose is left as it is.
        if ( targetLength == 0f )
            return;

        Vector3 normalTarget = target / targetLength;
        // This is a perpendicular to the target direction in the XY plane: (x, y) becomes (-y, x)
        // for one bend and (y, -x) for the other.
        Vector3 bendDirection = _BendRight ? new Vector3(-normalTarget.y, normalTarget.x, normalTarget.z) : new Vector3(normalTarget.y, -normalTarget.x, normalTarget.z);

        Vector3 target0, target1;
        // A target out of reach lays both bones straight toward it; e.g. bones of 2 and 1 with the
        // target 4 away end fully stretched.
        if ( targetLength < _Bone0Length + _Bone1Length )
        {
            // Heron's formula
            float s = (_Bone0Length + _Bone1Length + targetLength) * 0.5f;
            float s_a0 = s - _Bone0Length;
            float s_a1 = s - _Bone1Length;
            float s_c = s - targetLength;
            // A target nearer than the bones' length difference leaves no triangle; the area is 0.
            float area = Mathf.Sqrt(Mathf.Max(0f, s * s_a0 * s_a1 * s_c));
            // This is the triangle's height over the target side. E.g. with bones 3 and 4 and a
            // target 5 away: s is 6, the area is sqrt(6·3·2·1) = 6, and h is 2.4.
            float h = 2f * area / targetLength;

            // Pythagorean; bn is negative when the angle at the start is obtuse
            float bn = Mathf.Sqrt(_Bone0Length * _Bone0Length - h * h) * Mathf.Sign(_Bone0Length * _Bone0Length + targetLength * targetLength - _Bone1Length * _Bone1Length);

            // Continuing the example, bn is sqrt(9 − 5.76) = 1.8, so target0 is 1.8 along the
            // target and 2.4 to the side, which gives bone 0's length of 3. target1 closes the
            // triangle with length 4.
            target0 = normalTarget * bn + bendDirection * h;
            target1 = target - target0;
        }
        else
        {
            target0 = normalTarget * _Bone0Length;
            target1 = normalTarget * _Bone1Length;
        }

        // Rotate joints from their rest rotations
        _Start.rotation = Quaternion.FromToRotation(_Bone0, target0) * _StartRotation;
        _Joint.rotation = Quaternion.FromToRotation(_Bone1, target1) * _JointRotation;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Calling Init here lets the gizmo draw in the editor before any FixedUpdate has run.
        Init();

        Vector3 target = (_Target.position - _Start.position).WithZ(0f);
        float targetLength = target.magnitude;
        if ( targetLength == 0f )
            return;

        Vector3 normalTarget = target / targetLength;
        Vector3 bendDirection = _BendRight ? new Vector3(-normalTarget.y, normalTarget.x, normalTarget.z) : new Vector3(normalTarget.y, -normalTarget.x, normalTarget.z);

        Vector3 target0, target1;
        if ( targetLength < _Bone0Length + _Bone1Length )
        {
            // Heron's formula
            float s = (_Bone0Length + _Bone1Length + targetLength) * 0.5f;
            float s_a0 = s - _Bone0Length;
            float s_a1 = s - _Bone1Length;
            float s_c = s - targetLength;
            float area = Mathf.Sqrt(Mathf.Max(0f, s * s_a0 * s_a1 * s_c));
            float h = 2f * area / targetLength;

            // Pythagorean; bn is negative when the angle at the start is obtuse
            float bn = Mathf.Sqrt(_Bone0Length * _Bone0Length - h * h) * Mathf.Sign(_Bone0Length * _Bone0Length + targetLength * targetLength - _Bone1Length * _Bone1Length);

            target0 = normalTarget * bn + bendDirection * h;
            target1 = target - target0;
        }
        else
        {
            target0 = normalTarget * _Bone0Length;
            target1 = normalTarget * _Bone1Length;
        }

        Gizmos.DrawLine(_Start.position, _Start.position + target0);
        Gizmos.DrawLine(_Start.position + target0, _Start.position + target0 + target1);
    }
}
