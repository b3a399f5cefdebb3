/*
 * Blends the guy's body, IK targets and look-at targets from wherever they are to this pose's
 * target transforms, keeps the barbell between the grips and re-solves the IK every frame. When
 * its blend finishes, it runs _NextPose's blend in turn. Each pose snapshots its own start, so
 * each one begins where the previous one ended. AnimateBack reverses only this pose, toward the
 * snapshot taken by its last DoAnimation or Set.
 */
using UnityEngine;
using System.Collections;

public class CGuyPose : MonoBehaviour 
{

	public CGuy _Guy;
	/// <summary>
	/// Pose blended after this one finishes; null ends the chain.
	/// </summary>
	public CGuyPose _NextPose;
	/// <summary>
	/// Target transforms, one per driven transform of _Guy; the guy's transform reaches each one
	/// when the blend weight is 1.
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
	/// <summary>
	/// Used by CUtils.UpdateProgress in both directions; the curve shapes the forward blend only.
	/// </summary>
	public float _AnimationTime;
	public AnimationCurve _AnimationDynamics;
	/// <summary>
	/// Start snapshot, overwritten by each DoAnimation and Set and read by DoAnimationBack.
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

	/// <summary>
	/// The coroutine runs on this component, so poses reached through _NextPose run inside this
	/// same coroutine.
	/// </summary>
	public void Animate ()
	{
		StartCoroutine ( DoAnimation () );
	}
	
	public void AnimateBack ()
	{
		StartCoroutine ( DoAnimationBack () );
	}

	/// <summary>
	/// The snapshot has to come before the loop, because the loop moves the same transforms it
	/// reads.
	/// </summary>
	public IEnumerator DoAnimation ()
	{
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
		
		float phase = 0.0f;
		// Example: a curve value of 0.3 places each transform 30% of the way from its snapshot to
		// its target. Lerp clamps values outside 0..1.
		while (phase < 1.0f)
		{
			phase = CUtils.UpdateProgress ( phase, _AnimationTime );
			float dynamicPhase = _AnimationDynamics.Evaluate( phase );
			
			Step(_Guy._Body, dynamicPhase, _BodyPosition, _BodyRotation, _Body);
			
			Step(_Guy._ShoulderLeftIK._Target, dynamicPhase, _ArmLeftPosition, _ArmLeftRotation, _ArmLeft);
			Step(_Guy._ArmLeftLookAt._Target, dynamicPhase, _GripLeftPosition, _GripLeftRotation, _GripLeft);

			Step(_Guy._ShoulderRightIK._Target, dynamicPhase, _ArmRightPosition, _ArmRightRotation, _ArmRight);
			Step(_Guy._ArmRightLookAt._Target, dynamicPhase, _GripRightPosition, _GripRightRotation, _GripRight);

			Step(_Guy._HipLeftIK._Target, dynamicPhase, _AnkleLeftPosition, _AnkleLeftRotation, _AnkleLeft);
			Step(_Guy._AnkleLeftLookAt._Target, dynamicPhase, _ToesLeftPosition, _ToesLeftRotation, _ToesLeft);

			Step(_Guy._HipRightIK._Target, dynamicPhase, _AnkleRightPosition, _AnkleRightRotation, _AnkleRight);
			Step(_Guy._AnkleRightLookAt._Target, dynamicPhase, _ToesRightPosition, _ToesRightRotation, _ToesRight);		
			
			// The barbell goes midway between the grips, offset by -5 on x, with its x axis turned
			// toward the right grip.
			Vector3 delta = _Guy._RightGrip.transform.position - _Guy._LeftGrip.transform.position;
			_Guy._Barbell.transform.position = 0.5f * ( _Guy._LeftGrip.transform.position + _Guy._RightGrip.transform.position ) + new Vector3( -5.0f, 0.0f, 0.0f ); 
			_Guy._Barbell.transform.rotation = Quaternion.FromToRotation( Vector3.right, delta );

			// Re-solves the IK and look-ats at once, so the limbs catch up with the targets moved
			// this frame.
			UpdateIK ();			
			
			yield return 0;	
		}
		
		// Yielding the next pose's enumerator runs it to its end before this coroutine finishes. A
		// ring of poses keeps cycling until KillAnimation.
		if (_NextPose != null)
 		{
			yield return _NextPose.DoAnimation ();
		}
	}

	/// <summary>
	/// Blend weight 1 - phase takes each transform linearly from this pose's target back to its
	/// snapshot. Earlier poses in a chain are not reversed.
	/// </summary>
	public IEnumerator DoAnimationBack ()
	{
		float phase = 0.0f;
		while (phase < 1.0f)
		{
			phase = CUtils.UpdateProgress ( phase, _AnimationTime );
			
			Step(_Guy._Body, 1.0f - phase, _BodyPosition, _BodyRotation, _Body);
			
			Step(_Guy._ShoulderLeftIK._Target, 1.0f - phase, _ArmLeftPosition, _ArmLeftRotation, _ArmLeft);
			Step(_Guy._ArmLeftLookAt._Target, 1.0f - phase, _GripLeftPosition, _GripLeftRotation, _GripLeft);

			Step(_Guy._ShoulderRightIK._Target, 1.0f - phase, _ArmRightPosition, _ArmRightRotation, _ArmRight);
			Step(_Guy._ArmRightLookAt._Target, 1.0f - phase, _GripRightPosition, _GripRightRotation, _GripRight);

			Step(_Guy._HipLeftIK._Target, 1.0f - phase, _AnkleLeftPosition, _AnkleLeftRotation, _AnkleLeft);
			Step(_Guy._AnkleLeftLookAt._Target, 1.0f - phase, _ToesLeftPosition, _ToesLeftRotation, _ToesLeft);

			Step(_Guy._HipRightIK._Target, 1.0f - phase, _AnkleRightPosition, _AnkleRightRotation, _AnkleRight);
			Step(_Guy._AnkleRightLookAt._Target, 1.0f - phase, _ToesRightPosition, _ToesRightRotation, _ToesRight);		
			
			Vector3 delta = _Guy._RightGrip.transform.position - _Guy._LeftGrip.transform.position;
			_Guy._Barbell.transform.position = 0.5f * ( _Guy._LeftGrip.transform.position + _Guy._RightGrip.transform.position ) + new Vector3( -5.0f, 0.0f, 0.0f ); 
			_Guy._Barbell.transform.rotation = Quaternion.FromToRotation( Vector3.right, delta );

			UpdateIK ();			

			yield return 0;	
		}

	}
	
	/// <summary>
	/// Sets this pose in one call. The snapshot is kept for a later DoAnimationBack, even though a
	/// weight of 1 ignores it here.
	/// </summary>
	public void Set ()
	{
		Debug.Log ( string.Format ( "SET!" ) );
		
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
		
		Step(_Guy._Body, 1.0f, _BodyPosition, _BodyRotation, _Body);
		
		Step(_Guy._ShoulderLeftIK._Target, 1.0f, _ArmLeftPosition, _ArmLeftRotation, _ArmLeft);
		Step(_Guy._ArmLeftLookAt._Target, 1.0f, _GripLeftPosition, _GripLeftRotation, _GripLeft);

		Step(_Guy._ShoulderRightIK._Target, 1.0f, _ArmRightPosition, _ArmRightRotation, _ArmRight);
		Step(_Guy._ArmRightLookAt._Target, 1.0f, _GripRightPosition, _GripRightRotation, _GripRight);

		Step(_Guy._HipLeftIK._Target, 1.0f, _AnkleLeftPosition, _AnkleLeftRotation, _AnkleLeft);
		Step(_Guy._AnkleLeftLookAt._Target, 1.0f, _ToesLeftPosition, _ToesLeftRotation, _ToesLeft);

		Step(_Guy._HipRightIK._Target, 1.0f, _AnkleRightPosition, _AnkleRightRotation, _AnkleRight);
		Step(_Guy._AnkleRightLookAt._Target, 1.0f, _ToesRightPosition, _ToesRightRotation, _ToesRight);	

		
		Vector3 delta = _Guy._RightGrip.transform.position - _Guy._LeftGrip.transform.position;
		_Guy._Barbell.transform.position = 0.5f * ( _Guy._LeftGrip.transform.position + _Guy._RightGrip.transform.position ) + new Vector3( -5.0f, 0.0f, 0.0f ); 
		_Guy._Barbell.transform.rotation = Quaternion.FromToRotation( Vector3.right, delta );		

		UpdateIK ();			
	}
	
	/// <summary>
	/// Lerps from the stored start to the target's current transform: weight 0 keeps the start, 1
	/// lands on the target, and Quaternion.Lerp returns a normalized rotation.
	/// </summary>
	void Step ( Transform obj, float phase, Vector3 startPosition, Quaternion startRotation, Transform target )
	{
		obj.position = Vector3.Lerp (startPosition, target.position, phase);
		obj.rotation = Quaternion.Lerp (startRotation, target.rotation, phase);
	}
	
	/// <summary>
	/// Runs the IK solvers first, then the look-at components, so the moved targets are applied
	/// within this call.
	/// </summary>
	void UpdateIK ()
	{
		_Guy._ShoulderLeftIK.FixedUpdate ();
		_Guy._ShoulderRightIK.FixedUpdate ();

		_Guy._HipLeftIK.FixedUpdate ();
		_Guy._HipRightIK.FixedUpdate ();

		_Guy._ArmLeftLookAt.FixedUpdate ();
		_Guy._ArmRightLookAt.FixedUpdate ();

		_Guy._AnkleLeftLookAt.FixedUpdate ();
		_Guy._AnkleRightLookAt.FixedUpdate ();
	}

	/// <summary>
	/// Turning the GameObject off stops every coroutine on this MonoBehaviour, including a chain
	/// started with Animate; nothing else is reset.
	/// </summary>
	public void KillAnimation ()
	{
		gameObject.SetActive ( false );
		gameObject.SetActive ( true );
	}
	

}
