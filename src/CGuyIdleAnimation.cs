/*
 * Blends the guy's body, limb IK targets and look-at targets from their current pose to a set of
 * target transforms, then keeps a looping idle motion running on top of the pose it reached.
 * DoAnimation and DoAnimationBack are coroutines that move each driven transform with Step, place
 * the barbell between the grips and call UpdateIK every frame. Set does the same blend at full
 * weight in one call. The idle loop runs from FixedUpdate while _Animate is true: DoIdleAnimation
 * swings and lowers the body around _BodyPivot and carries the shoulder targets along, using
 * offsets captured by Init or at the end of DoAnimation. StartAnimation and StopAnimation fade
 * that motion in and out through _EasePhase.
 */
using UnityEngine;
using System.Collections;

public class CGuyIdleAnimation : MonoBehaviour 
{

	public CGuy _Guy;
	/// <summary>
	/// Target transforms for the pose; each is the end point of one Step blend and is paired with
	/// the matching _Guy transform in DoAnimation, DoAnimationBack and Set.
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
	/// Duration handed to CUtils.UpdateProgress; _AnimationDynamics reshapes the linear phase
	/// before blending, but only in DoAnimation.
	/// </summary>
	public float _AnimationTime;
	public AnimationCurve _AnimationDynamics;
	/// <summary>
	/// Snapshot of where each driven transform stood when DoAnimation or Set began; DoAnimationBack
	/// blends back toward these values, so one of those two must run first.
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
	/// Each period sets how long one loop of the matching curve takes;
	/// CUtils.UpdateCyclicProgressFixed advances the phases every fixed step, and StartAnimation
	/// resets them to 0.
	/// </summary>
	public float _PushPeriod;
	float _PushPhase = 0.0f;
	public float _LeanPeriod;
	float _LeanPhase = 0.0f;
	public float _DropPeriod;
	float _DropPhase = 0.0f;
	/// <summary>
	/// Gate for the idle loop in FixedUpdate; StartAnimation and the end of DoAnimation set it, and
	/// the stop methods clear it.
	/// </summary>
	bool _Animate = false;
	/// <summary>
	/// Rest offsets the idle motion is built on: the body from _BodyPivot, and each shoulder target
	/// from the body. Init and the end of DoAnimation capture them, so the idle motion swings
	/// around the latest pose.
	/// </summary>
	Vector3 _BodyVector;
	Vector3 _ArmLeftVector;
	Vector3 _ArmRightVector;
	public AnimationCurve _PushAnimation;
	public AnimationCurve _LeanAnimation;
	public AnimationCurve _DropAnimation;
	/// <summary>
	/// Seconds for _EasePhase to climb from 0 to 1 or to fall from 1 to 0; _EaseIn picks the
	/// direction.
	/// </summary>
	public float _EaseInPeriod;
	public float _EaseOutPeriod;
	bool _EaseIn;
	float _EasePhase = 0.0f;
	
	/// <summary>
	/// Captures the rest offsets from the current pose. With zero offsets, DoIdleAnimation would
	/// put the body on the lowered pivot and both shoulder targets on the body.
	/// </summary>
	public void Init ()
	{
		_BodyVector = _Guy._Body.position - _Guy._BodyPivot.position;
		_ArmLeftVector = _Guy._ShoulderLeftIK._Target.position - _Guy._Body.position;
		_ArmRightVector = _Guy._ShoulderRightIK._Target.position - _Guy._Body.position;
	}
	
	/// <summary>
	/// Restarts the idle loop at the start of every curve with the ease at zero, so the first fixed
	/// steps add almost no motion.
	/// </summary>
	public void StartAnimation ()
	{
		_Animate = true;
		_EaseIn = true;
		_EasePhase = 0.0f;
		_PushPhase = 0.0f;
		_LeanPhase = 0.0f;
		_DropPhase = 0.0f;
	}
	
	/// <summary>
	/// Switches the ease to fading out, then waits frame by frame until DoIdleAnimation has brought
	/// _EasePhase down to 0, and only then turns the loop off. It must be started with
	/// StartCoroutine, and the fade only progresses while _Animate is still true.
	/// </summary>
	public IEnumerator StopAnimation ()
	{
		_EaseIn = false;
		while (_EasePhase != 0.0f)
		{
			yield return 0;
		}
		
		_Animate = false;
	}
	
	/// <summary>
	/// Cuts the idle loop off at once and leaves the body wherever the last step put it.
	/// </summary>
	public void StopAnimationNow ()
	{
		_Animate = false;
	}
	
	public void AnimateBack ()
	{
		StartCoroutine ( DoAnimationBack () );
	}

	public void Animate ()
	{
		StartCoroutine ( DoAnimation () );
	}
	
	/// <summary>
	/// Deactivating and reactivating the GameObject stops every coroutine started on this
	/// MonoBehaviour, such as a running DoAnimation; the fields keep their values.
	/// </summary>
	public void KillAnimation ()
	{
		gameObject.SetActive ( false );
		gameObject.SetActive ( true );
	}
	
	/// <summary>
	/// Snapshots the current pose, then moves each driven transform toward its target once per
	/// frame until the phase reaches 1.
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
		
		// The loop ends once CUtils.UpdateProgress returns 1 or more. Step's Lerp clamps the curve
		// value to 0..1, so a curve overshooting 1 holds at the target. Example: phase 0.5 with a
		// curve value of 0.8 moves each transform 80% of the way from its snapshot to its target.
		float phase = 0.0f;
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
			
			// The barbell sits midway between the grips, shifted by -5 on x, and is turned so its
			// x axis points from the left grip to the right grip.
			Vector3 delta = _Guy._RightGrip.transform.position - _Guy._LeftGrip.transform.position;
			_Guy._Barbell.transform.position = 0.5f * ( _Guy._LeftGrip.transform.position + _Guy._RightGrip.transform.position ) + new Vector3( -5.0f, 0.0f, 0.0f ); 
			_Guy._Barbell.transform.rotation = Quaternion.FromToRotation( Vector3.right, delta );

			// Re-solves the IK and look-ats right away, so the limbs follow the targets moved in
			// this frame.
			UpdateIK ();			
			
			yield return 0;
		}
		
		// Recaptures the rest offsets from the reached pose and hands over to the idle loop.
		// _EaseIn and the phases keep their old values, so StartAnimation is needed for a fresh
		// fade-in.
		_BodyVector = _Guy._Body.position - _Guy._BodyPivot.position;
		_ArmLeftVector = _Guy._ShoulderLeftIK._Target.position - _Guy._Body.position;
		_ArmRightVector = _Guy._ShoulderRightIK._Target.position - _Guy._Body.position;
		
		
		_Animate = true;
	}

	/// <summary>
	/// Blends from the target transforms back to the snapshot from the last DoAnimation or Set,
	/// with weight 1 - phase. It uses the linear phase rather than _AnimationDynamics and leaves
	/// _Animate as it is.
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
	/// Jumps straight to the target pose in one call. The snapshot still matters, because
	/// DoAnimationBack returns to it.
	/// </summary>
	public void Set ()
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
	/// Linear blend of position and rotation from a stored start toward the target's current
	/// transform; phase 0 gives the start and 1 gives the target. Example: start (0,0,0), target
	/// (4,0,0) and phase 0.25 give (1,0,0). Quaternion.Lerp returns a normalized rotation.
	/// </summary>
	void Step ( Transform obj, float phase, Vector3 startPosition, Quaternion startRotation, Transform target )
	{
		obj.position = Vector3.Lerp (startPosition, target.position, phase);
		obj.rotation = Quaternion.Lerp (startRotation, target.rotation, phase);
	}
	
	/// <summary>
	/// Calls the solvers' FixedUpdate directly, the four IK solvers before the four look-ats, so a
	/// change to the targets shows up inside this call.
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

	void FixedUpdate ()
	{
		if (_Animate == true)
		{
			DoIdleAnimation ();				
		}
		
		
	}
	
	public void DoIdleAnimation ()
	{
		// Each phase loops over its own period, so the three curves drift in and out of step with
		// one another.
		_PushPhase = CUtils.UpdateCyclicProgressFixed ( _PushPhase, _PushPeriod );
		_LeanPhase = CUtils.UpdateCyclicProgressFixed ( _LeanPhase, _LeanPeriod );
		_DropPhase = CUtils.UpdateCyclicProgressFixed ( _DropPhase, _DropPeriod );
		
		// The ease moves by fixedDeltaTime divided by the in or out period and is clamped to 0..1.
		// Example: fixedDeltaTime 0.02 and _EaseInPeriod 0.5 add 0.04 per step and reach 1 after
		// 25 steps. During a fade-out the negative divisor subtracts instead.
		_EasePhase = Mathf.Clamp01(_EasePhase + Time.fixedDeltaTime / (_EaseIn == true ? _EaseInPeriod : - _EaseOutPeriod) );
		
		// Every curve value is scaled by the ease, so at _EasePhase 0 the body sits exactly on its
		// rest offsets.
		float leanValue = _LeanAnimation.Evaluate (_LeanPhase) * _EasePhase;
		float pushValueLeft = _PushAnimation.Evaluate (_PushPhase) * _EasePhase;
		float pushValueRight = _PushAnimation.Evaluate (_PushPhase) * _EasePhase;
		float dropValue = _DropAnimation.Evaluate (_DropPhase) * _EasePhase;

		// leanValue becomes degrees about the z axis. One angle swings the body's position around
		// the pivot, and the other tilts the body itself. Example: leanValue 0.5 with a range of
		// 10 gives 5 degrees.
		Quaternion rotPos = Quaternion.AngleAxis (leanValue * _Guy._BodyPositionRotationRange, Vector3.forward);
		Quaternion rotSpine = Quaternion.AngleAxis (leanValue * _Guy._BodyRotationRange, Vector3.forward);
		
		// The body goes to the pivot lowered by dropValue plus the rotated rest offset. Its
		// rotation is replaced by the lean alone, not added to the previous rotation.
		_Guy._Body.position = CUtils.AddToY( _Guy._BodyPivot.position, -dropValue ) + rotPos * _BodyVector;
		_Guy._Body.rotation = rotSpine;
		
		// The shoulder targets hang off the moving _Guy._Body, as the offsets were taken from it,
		// with their height lowered by _ArmDropAmount times the push.
		_Guy._ShoulderLeftIK._Target.position = _Guy._Body.position + rotSpine * CUtils.WithY(_ArmLeftVector, _ArmLeftVector.y - _Guy._ArmDropAmount * pushValueLeft);
		_Guy._ShoulderRightIK._Target.position = _Guy._Body.position + rotSpine * CUtils.WithY(_ArmRightVector, _ArmRightVector.y - _Guy._ArmDropAmount * pushValueRight);
		
		// Same barbell placement as in the blends, applied each fixed step while idling.
		Vector3 delta = _Guy._RightGrip.transform.position - _Guy._LeftGrip.transform.position;
		_Guy._Barbell.transform.position = 0.5f * ( _Guy._LeftGrip.transform.position + _Guy._RightGrip.transform.position ) + new Vector3( -5.0f, 0.0f, 0.0f ); 
		_Guy._Barbell.transform.rotation = Quaternion.FromToRotation( Vector3.right, delta );
		
		UpdateIK ();			
		
	}
}
