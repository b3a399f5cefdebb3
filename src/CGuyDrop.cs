/*
 * Plays a two-stage scripted landing on a CGuy rig. DoAnimation snapshots the current world pose
 * of the body and all eight IK and look-at targets, blends each one toward a matching marker
 * transform over _AnimationTime, then bobs the body and arms vertically from those markers over
 * _BodyDropTime. After every step it re-places the barbell and runs the guy's solvers itself,
 * repeating CGuy.FixedUpdate's work on the same targets, which CGuy.OverrideAnimation(true) keeps
 * CGuy from overwriting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CGuyDrop : MonoBehaviour
{
    public CGuy _Guy;

    /// <summary>
    /// Marker transforms: each is the pose its matching CGuy target is blended to.
    /// </summary>
    public Transform _Body;

    public Transform _ArmLeft;
    public Transform _GripLeft;
    public Transform _ArmRight;
    public Transform _GripRight;

    public Transform _AnkleLeft;
    public Transform _ToesLeft;
    public Transform _AnkleRight;
    public Transform _ToesRight;

    public float _AnimationTime;
    /// <summary>
    /// Reshapes the linear phase; its output is the blend weight passed to Step.
    /// </summary>
    public AnimationCurve _AnimationDynamics;

    public float _BodyDropTime;
    public float _BodyDropAmount;
    public AnimationCurve _BodyDropAnimation;

    public float _ArmDropAmount;
    public AnimationCurve _ArmDropAnimation;

    /// <summary>
    /// Start pose captured at the top of DoAnimation.
    /// </summary>
    Vector3 _BodyPosition;

    Vector3 _ArmLeftPosition;
    Vector3 _GripLeftPosition;
    Vector3 _ArmRightPosition;
    Vector3 _GripRightPosition;

    Vector3 _AnkleLeftPosition;
    Vector3 _ToesLeftPosition;
    Vector3 _AnkleRightPosition;
    Vector3 _ToesRightPosition;

    Quaternion _BodyRotation;

    Quaternion _ArmLeftRotation;
    Quaternion _GripLeftRotation;
    Quaternion _ArmRightRotation;
    Quaternion _GripRightRotation;

    Quaternion _AnkleLeftRotation;
    Quaternion _ToesLeftRotation;
    Quaternion _AnkleRightRotation;
    Quaternion _ToesRightRotation;

    public void Animate()
    {
        // Runs on this component, so it stops if this object is deactivated.
        StartCoroutine(DoAnimation());
    }

    public void KillAnimation()
    {
        // Deactivating the GameObject stops every coroutine on its MonoBehaviours, including
        // DoAnimation, leaving targets where the last step put them.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public IEnumerator DoAnimation()
    {
        // Captured once, so the blend starts from the pose at call time rather than the rest pose.
        _BodyPosition = _Guy._Body.position;
        _BodyRotation = _Guy._Body.rotation;
        _ArmLeftPosition = _Guy._ShoulderLeftIK._Target.position;
        _ArmLeftRotation = _Guy._ShoulderLeftIK._Target.rotation;
        _GripLeftPosition = _Guy._ArmLeftLookAt._Target.position;
        _GripLeftRotation = _Guy._ArmLeftLookAt._Target.rotation;
        _ArmRightPosition = _Guy._ShoulderRightIK._Target.position;
        _ArmRightRotation = _Guy._ShoulderRightIK._Target.rotation;
        _GripRightPosition = _Guy._ArmRightLookAt._Target.position;
        _GripRightRotation = _Guy._ArmRightLookAt._Target.rotation;
        _AnkleLeftPosition = _Guy._HipLeftIK._Target.position;
        _AnkleLeftRotation = _Guy._HipLeftIK._Target.rotation;
        _ToesLeftPosition = _Guy._AnkleLeftLookAt._Target.position;
        _ToesLeftRotation = _Guy._AnkleLeftLookAt._Target.rotation;
        _AnkleRightPosition = _Guy._HipRightIK._Target.position;
        _AnkleRightRotation = _Guy._HipRightIK._Target.rotation;
        _ToesRightPosition = _Guy._AnkleRightLookAt._Target.position;
        _ToesRightRotation = _Guy._AnkleRightLookAt._Target.rotation;

        float phase = 0;
        while (phase < 1)
        {
            // The loop exits after the step in which phase reaches 1, so that step still writes a
            // pose.
            phase = CUtils.UpdateProgress(phase, _AnimationTime);
            float dynamicPhase = _AnimationDynamics.Evaluate(phase);

            // Vector3.Lerp and Quaternion.Lerp clamp their weight to [0, 1], so curve values
            // outside that range are flattened.
            Step(_Guy._Body, dynamicPhase, _BodyPosition, _BodyRotation, _Body);

            Step(_Guy._ShoulderLeftIK._Target, dynamicPhase, _ArmLeftPosition, _ArmLeftRotation, _ArmLeft);
            Step(_Guy._ArmLeftLookAt._Target, dynamicPhase, _GripLeftPosition, _GripLeftRotation, _GripLeft);

            Step(_Guy._ShoulderRightIK._Target, dynamicPhase, _ArmRightPosition, _ArmRightRotation, _ArmRight);
            Step(_Guy._ArmRightLookAt._Target, dynamicPhase, _GripRightPosition, _GripRightRotation, _GripRight);

            // Legs take part only in this first stage; the second stage leaves ankles, toes and
            // every rotation as this stage set them.
            Step(_Guy._HipLeftIK._Target, dynamicPhase, _AnkleLeftPosition, _AnkleLeftRotation, _AnkleLeft);
            Step(_Guy._AnkleLeftLookAt._Target, dynamicPhase, _ToesLeftPosition, _ToesLeftRotation, _ToesLeft);

            Step(_Guy._HipRightIK._Target, dynamicPhase, _AnkleRightPosition, _AnkleRightRotation, _AnkleRight);
            Step(_Guy._AnkleRightLookAt._Target, dynamicPhase, _ToesRightPosition, _ToesRightRotation, _ToesRight);

            UpdateBarbell();
            UpdateIK();

            yield return 0;
        }

        // The second stage offsets from the markers, not the blended pose, so it assumes stage one
        // reached them.
        phase = 0;
        while (phase < 1)
        {
            phase = CUtils.UpdateProgress(phase, _BodyDropTime);

            // Plain world Y offsets, positive meaning up: _ArmDropAmount 0.2 at a curve value of
            // 0.5 raises arm and grip targets by 0.1.
            float armDrop = _ArmDropAmount * _ArmDropAnimation.Evaluate(phase);
            float bodyDrop = _BodyDropAmount * _BodyDropAnimation.Evaluate(phase);

            _Guy._Body.position = _Body.position + new Vector3(0, bodyDrop, 0);

            _Guy._ShoulderLeftIK._Target.position = _ArmLeft.position + new Vector3(0, armDrop, 0);
            _Guy._ArmLeftLookAt._Target.position = _GripLeft.position + new Vector3(0, armDrop, 0);

            _Guy._ShoulderRightIK._Target.position = _ArmRight.position + new Vector3(0, armDrop, 0);
            _Guy._ArmRightLookAt._Target.position = _GripRight.position + new Vector3(0, armDrop, 0);

            UpdateBarbell();
            UpdateIK();

            yield return 0;
        }
    }

    /// <summary>
    /// Position and rotation blend at the same weight toward the marker's current transform, so a
    /// moving marker is followed.
    /// </summary>
    private void Step(Transform obj, float phase, Vector3 startPosition, Quaternion startRotation, Transform target)
    {
        obj.position = Vector3.Lerp(startPosition, target.position, phase);
        obj.rotation = Quaternion.Lerp(startRotation, target.rotation, phase);
    }

    /// <summary>
    /// Same placement as CGuy.FixedUpdate: grips' midpoint shifted -5 on X, local X along the
    /// left-to-right grip line.
    /// </summary>
    private void UpdateBarbell()
    {
        Vector3 barbellDirection = _Guy._RightGrip.transform.position - _Guy._LeftGrip.transform.position;
        _Guy._Barbell.transform.position = 0.5f * (_Guy._LeftGrip.transform.position + _Guy._RightGrip.transform.position) + new Vector3(-5, 0, 0);
        _Guy._Barbell.transform.rotation = Quaternion.FromToRotation(Vector3.right, barbellDirection);
    }

    /// <summary>
    /// Runs once per rendered frame, since the coroutine resumes each frame after yield return 0.
    /// </summary>
    private void UpdateIK()
    {
        _Guy._ShoulderLeftIK.FixedUpdate();
        _Guy._ShoulderRightIK.FixedUpdate();
        _Guy._HipLeftIK.FixedUpdate();
        _Guy._HipRightIK.FixedUpdate();
        _Guy._ArmLeftLookAt.FixedUpdate();
        _Guy._ArmRightLookAt.FixedUpdate();
        _Guy._AnkleLeftLookAt.FixedUpdate();
        _Guy._AnkleRightLookAt.FixedUpdate();
    }
}
