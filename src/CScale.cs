/*
 * Animates a balance scale. AddBalance sets a target, Update eases _Balance toward it each frame,
 * and SetBalance tilts the shoulder by -balance times _AngleRatio while turning both pan pivots
 * the opposite way. A tilt beyond 15 degrees turns the pointer red (judged on the target) or makes
 * IsOver true (judged on the current balance).
 */
using UnityEngine;

public class CScale : MonoBehaviour 
{
	public float _Damping;
	public float _AngleRatio;
	public FUISpriteBase _PointerBody;
	public GameObject _LeftTarget;
	public GameObject _RightTarget;
	public Transform _ShoulderPivot;
	public Transform _LeftPivot;
	public Transform _RightPivot;
	public float _Balance = 0.0f;

	private float _TargetBalance = 0.0f;

	void Update() 
	{
		_Balance = Mathf.Lerp(_Balance, _TargetBalance, _Damping * Time.deltaTime);
		SetBalance(_Balance);
	}

	void SetBalance(float balance) 
	{
		float angle = -balance * _AngleRatio;

		_ShoulderPivot.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, angle);
		_LeftPivot.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -angle);
		_RightPivot.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -angle);
	}

	public void AddBalance(float balance) 
	{
		// Averages the new value with the old target: starting from 0, adding 10 twice gives 5,
		// then 7.5.
		_TargetBalance = (_TargetBalance + balance) * 0.5f;
		_PointerBody.ChangeColor(Mathf.Abs(_TargetBalance * _AngleRatio) > 15.0f ? Color.red : Color.white);
	}

	public void Reset() 
	{
		_Balance = 0.0f;
		_TargetBalance = 0.0f;

		// AddBalance(0) resets the pointer colour, and Update applies the zero tilt at once
		// instead of waiting a frame.
		AddBalance(0.0f);
		Update();
	}

	public bool IsOver() 
	{
		return Mathf.Abs(_Balance * _AngleRatio) > 15.0f;
	}
}
