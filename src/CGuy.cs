/*
 * Drives the lifter's pose each physics step from one lean value. AddBalance sets a target balance
 * and fires impulses on the face, body, arms and barbell weights. Update eases _Balance toward
 * that target and derives _Lean from it. FixedUpdate turns _Lean and the impulse values into body,
 * shoulder and ankle target positions, runs the IK and look-at solvers, then places the barbell
 * between the grips. Init must run first because it records the rest offsets the pose is built
 * from, and OverrideAnimation(true) stops FixedUpdate so pose classes can move the same targets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CGuy : MonoBehaviour
{
    public CGuyFace _Face;
    public CBarbell _Barbell;

    /// <summary>
    /// SetBalance keeps _Lean within [-1, 1]; its sign picks the tilt side and which leg's curve
    /// input is positive.
    /// </summary>
    [Range(-1, 1)]
    public float _Lean;

    /// <summary>
    /// Degrees at full lean: this one swings the body's position about the pivot, the next rotates
    /// the body itself.
    /// </summary>
    public float _BodyPositionRotationRange;
    public float _BodyRotationRange;
    /// <summary>
    /// x is the body drop when upright and y when fully leaning, in the same units as
    /// _BodyVectorLength.
    /// </summary>
    public Vector2 _BobAmount;

    /// <summary>
    /// Per-second Lerp rate for _Balance; every AddBalance call rewrites it and Reset zeroes it.
    /// </summary>
    public float _Damping;
    /// <summary>
    /// Scales balance against the threshold of 15 used by SetBalance, IsOver and the fall check in
    /// AddBalance.
    /// </summary>
    public float _AngleRatio;

    public float _BodyDropAmount;
    public float _ArmDropAmount;

    public CAnimatedImpulse _BodyDropImpulse;
    public CAnimatedMultiImpulse _ArmLeftDropImpulse;
    public CAnimatedMultiImpulse _ArmRightDropImpulse;

    public CAnimatedMultiImpulse _BarbellLeftPopImpulse;
    public CAnimatedMultiImpulse _BarbellRightPopImpulse;


    public CGuyPose _StartUpPose;

    public CGuyDrop _StartDropPose;

    public CGuyPose _FallLeftPose;
    public CGuyPose _FallRightPose;

    public CGuyPose _FlyLeftPose;
    public CGuyPose _FlyRightPose;

    public CGuyPose _JumpUpPose;

    public CGuyDrop _JumpDrop;

    public CGuyIdleAnimation _IdleAnimation;

    public FUISpriteBase _BarbellWeightLeft;
    public FUISpriteBase _BarbellWeightRight;

    public Transform _LeftGrip;
    public Transform _RightGrip;

    public Transform _Body;
    public Transform _BodyPivot;

    public Transform _AnkleLeftLift;
    public Transform _AnkleRightLift;

    public CSimplestIK _ShoulderLeftIK;
    public CSimplestIK _ShoulderRightIK;
    public CSimplestIK _HipLeftIK;
    public CSimplestIK _HipRightIK;

    public CBoneLookAt _ArmLeftLookAt;
    public CBoneLookAt _ArmRightLookAt;
    public CBoneLookAt _AnkleLeftLookAt;
    public CBoneLookAt _AnkleRightLookAt;

    /// <summary>
    /// While true, FixedUpdate writes no targets, so another component can animate them.
    /// </summary>
    bool _AnimationOverride = false;

    Vector3 _BodyVector;
    float _BodyVectorLength;

    Vector3 _ArmLeftVector;
    Vector3 _ArmRightVector;

    /// <summary>
    /// World positions of the ankle targets at Init; they are the feet-down end of the leg lift
    /// blend.
    /// </summary>
    Vector3 _AnkleLeftDropPosition;
    Vector3 _AnkleRightDropPosition;

    float _Balance;
    float _TargetBalance;

    public AnimationCurve _LegLiftRatio;
    public float _LegLiftRotationRadius;
    public float _LegLiftRotationPeriod;
    /// <summary>
    /// Advances only while _Lean is nonzero, at a random rate each step.
    /// </summary>
    float _LegLiftRotationPhase;

    public float _BarbellWightPopAmount;


    public AnimationCurve _ArmDropRatio;


    public void Init()
    {
        _Face.Init();
        _Barbell.Init();

        _BodyDropImpulse.Init();

        _ArmLeftDropImpulse.Init();
        _ArmRightDropImpulse.Init();

        _BarbellLeftPopImpulse.Init();
        _BarbellRightPopImpulse.Init();

        _ShoulderLeftIK.Init();
        _ShoulderRightIK.Init();
        _HipLeftIK.Init();
        _HipRightIK.Init();
        _ArmLeftLookAt.Init();
        _ArmRightLookAt.Init();
        _AnkleLeftLookAt.Init();
        _AnkleRightLookAt.Init();

        // These offsets are measured from the pose as it stands when Init runs, and FixedUpdate
        // rebuilds every step from them, so Init must run while the rig is at rest.
        _BodyVector = _Body.position - _BodyPivot.position;
        _BodyVectorLength = _BodyVector.magnitude;

        _ArmLeftVector = _ShoulderLeftIK._Target.position - _Body.position;
        _ArmRightVector = _ShoulderRightIK._Target.position - _Body.position;

        _AnkleLeftDropPosition = _HipLeftIK._Target.position;
        _AnkleRightDropPosition = _HipRightIK._Target.position;

        OverrideAnimation(_AnimationOverride);
    }

    private void Update()
    {
        // Frame-rate dependent ease: with _Damping 0.65 at 60 fps, each frame closes about 1.1% of
        // the gap to _TargetBalance.
        _Balance = Mathf.Lerp(_Balance, _TargetBalance, _Damping * Time.deltaTime);
        SetBalance(_Balance);
    }

    void FixedUpdate()
    {
        if (_AnimationOverride)
        {
            return;
        }

        float bodyPositionAngle = _Lean * _BodyPositionRotationRange;
        Quaternion bodyPositionQuaternion = Quaternion.AngleAxis(bodyPositionAngle, Vector3.forward);

        float bodyRotationAngle = _Lean * _BodyRotationRange;
        Quaternion bodyRotationQuaternion = Quaternion.AngleAxis(bodyRotationAngle, Vector3.forward);

        float bobRatio = Mathf.Lerp(_BobAmount.x, _BobAmount.y, Mathf.Abs(_Lean));

        // The drop is a fraction of the pivot-to-body distance: bob 0.1, impulse 0 and length 2
        // put the body at 95% of its rest distance.
        float bodyDrop = (bobRatio + _BodyDropImpulse.GetValue() * _BodyDropAmount) / _BodyVectorLength;

        _Body.position = _BodyPivot.position + bodyPositionQuaternion * _BodyVector * (1 - bodyDrop);
        _Body.rotation = bodyRotationQuaternion;

        // Each arm's drop impulse lowers its rest offset's Y before the body rotation is applied,
        // so arms stay attached to the tilted body.
        _ShoulderLeftIK._Target.position = _Body.position + bodyRotationQuaternion * _ArmLeftVector.WithY(_ArmLeftVector.y - _ArmDropAmount * _ArmLeftDropImpulse.GetValue());
        _ShoulderRightIK._Target.position = _Body.position + bodyRotationQuaternion * _ArmRightVector.WithY(_ArmRightVector.y - _ArmDropAmount * _ArmRightDropImpulse.GetValue());

        // _LegLiftRotationPeriod must be nonzero, since the phase is divided by it.
        _LegLiftRotationPhase += Time.fixedDeltaTime * UnityEngine.Random.Range(0f, 1f) * Mathf.Abs(_Lean) / _LegLiftRotationPeriod;

        // Traces a circle of radius _LegLiftRotationRadius in the XY plane as the phase grows.
        Vector3 liftOffset = new Vector3(_LegLiftRotationRadius * Mathf.Cos(_LegLiftRotationPhase), _LegLiftRotationRadius * Mathf.Sin(_LegLiftRotationPhase), 0);

        // ankles:
        _HipLeftIK._Target.position = Vector3.Lerp(_AnkleLeftDropPosition, _AnkleLeftLift.position + liftOffset, _LegLiftRatio.Evaluate(-_Lean));
        // The two legs read the same curve at -_Lean and +_Lean, so leaning raises one leg's blend
        // while the other reads the mirrored point.
        _HipRightIK._Target.position = Vector3.Lerp(_AnkleRightDropPosition, _AnkleRightLift.position + liftOffset, _LegLiftRatio.Evaluate(_Lean));

        // update IKs:
        _ShoulderLeftIK.FixedUpdate();
        _ShoulderRightIK.FixedUpdate();
        _HipLeftIK.FixedUpdate();
        _HipRightIK.FixedUpdate();
        // Look-ats run after all four IK solves, the same order CGuyDrop.UpdateIK uses.
        _ArmLeftLookAt.FixedUpdate();
        _ArmRightLookAt.FixedUpdate();
        _AnkleLeftLookAt.FixedUpdate();
        _AnkleRightLookAt.FixedUpdate();

        // update barbell:
        Vector3 barbellDirection = _RightGrip.transform.position - _LeftGrip.transform.position;
        // Grips' midpoint shifted by -5 on X; the next line turns the barbell's local X axis from
        // left grip to right grip.
        _Barbell.transform.position = 0.5f * (_LeftGrip.transform.position + _RightGrip.transform.position) + new Vector3(-5, 0, 0);
        _Barbell.transform.rotation = Quaternion.FromToRotation(Vector3.right, barbellDirection);
    }

    void SetBalance(float balance)
    {
        // Balance 0.25 with _AngleRatio 30 gives -0.25 * 30 / 15 = -0.5, so positive balance leans
        // negative.
        _Lean = Mathf.Clamp(-_Balance * _AngleRatio / 15.0f, -1, 1);
    }

    public void AddBalance(float balance)
    {
        float balanceSign = Mathf.Sign(balance);

        // Damping grows with push size: 0.5 gives 0.65, 1.0 gives 1.3.
        _Damping = (Mathf.Abs(balance) / 0.5f) * 0.65f;

        // The target is ±0.25 whatever the magnitude; Unity's Mathf.Sign returns 1 for 0, so a
        // zero push targets +0.25.
        _TargetBalance = 1.0f / 4 * balanceSign;

        // Same test as IsOver, but on the raw push rather than the eased balance.
        _Face.SetFall(Mathf.Abs(balance * _AngleRatio) > 15);

        _BodyDropImpulse.Impulse();

        _Face.DoPop(true, true);

        // Mirrored curve inputs: balance 0.2 reads _ArmDropRatio at 0.3 for the left arm and 0.7
        // for the right.
        _ArmLeftDropImpulse.Impulse(_ArmDropRatio.Evaluate(0.5f - balance));
        _ArmRightDropImpulse.Impulse(_ArmDropRatio.Evaluate(0.5f + balance));

        _BarbellLeftPopImpulse.Impulse(_ArmDropRatio.Evaluate(0.5f - balance));
        _BarbellRightPopImpulse.Impulse(_ArmDropRatio.Evaluate(0.5f + balance));

        AudioController.Play("ugh");
    }

    public void Reset()
    {
        _Balance = 0;
        _TargetBalance = 0;
        _Damping = 0;

        // Runs Update once so _Lean is recomputed from zero balance immediately.
        Update();
    }

    public bool IsOver()
    {
        // Checks the eased _Balance; with targets capped at ±0.25, this can only become true if
        // _AngleRatio exceeds 60.
        return Mathf.Abs(_Balance * _AngleRatio) > 15;
    }

    public IEnumerator AnimateFall()
    {
        // Positive _Lean picks the left fall pose; the caller must run the returned enumerator as
        // a coroutine.
        if (_Lean > 0)
        {
            return _FallLeftPose.DoAnimation();
        }
        else
        {
            return _FallRightPose.DoAnimation();
        }
    }

    public void OverrideAnimation(bool doOverride)
    {
        _AnimationOverride = doOverride;
    }
}
