/*
 * Animates a widget hanging on a string: it sways by a sine rotation and can drop down or be
 * pulled back up. _Length comes from the widget's starting depth below the pivot. Drop extends the
 * string along _DropAnimation over _DropPeriod, and Pull retracts it linearly over _PullPeriod
 * from the current string height. The widget's collider is enabled only while dropped.
 */
using System;
using UnityEngine;

public class CStringAnimation : MonoBehaviour
{
	public float _Period;
	public float _DropPeriod;
	public float _PullPeriod;
	public float _Amplitude;
	public FUISpriteBase _String;
	public GameObject _Widget;
	public AnimationCurve _DropAnimation;

	private float _Phase;
	private float _DropPhase;

	private float _Length;
	private bool _AnimateDrop;
	private bool _Drop;

	public void Init()
	{
		_Length = - _Widget.transform.localPosition.y;
		// A random starting phase keeps several strings from swaying in step.
		_Phase = UnityEngine.Random.Range(0.0f, 1.0f);
		UpdateState(true);
	}

	void FixedUpdate()
	{
		if (_AnimateDrop)
		{
			if (_Drop)
			{
				_DropPhase = Mathf.Clamp01(_DropPhase + Time.fixedDeltaTime / _DropPeriod);
				_AnimateDrop = _DropPhase < 1.0f;
			}
			else
			{
				_DropPhase = Mathf.Clamp01(_DropPhase - Time.fixedDeltaTime / _PullPeriod);
				_AnimateDrop = _DropPhase > 0.0f;
			}
			UpdateState(true);
		}
		else
		{
			UpdateState(false);
		}
	}

	private void UpdateState(bool updateDrop)
	{
		if (updateDrop)
		{
			var drop = _Drop ? _DropAnimation.Evaluate(_DropPhase) : _DropPhase;
			_String.SetHeight(drop * _Length);
			_Widget.transform.localPosition = CUtils.WithY(_Widget.transform.localPosition, - drop * _Length);
		}
		_Phase = (_Phase + (Time.fixedDeltaTime / _Period)) % 1.0f;
		// One sway cycle takes _Period seconds, and at a phase of 0.25 the angle equals _Amplitude
		// degrees.
		float angle = Mathf.Sin(2 * Mathf.PI * _Phase) * _Amplitude;
		transform.localRotation = Quaternion.AngleAxis(angle, Vector3.forward);
	}

	public void Drop()
	{
		_AnimateDrop = true;
		_Drop = true;
		_Widget.GetComponent<Collider2D>().enabled = true;
	}

	public void Pull()
	{
		_AnimateDrop = true;
		// Converts the curve-shaped position back to a linear phase, because pulling uses
		// _DropPhase directly as the drop fraction; an interrupted drop is therefore pulled back
		// from where it is, without a jump.
		_DropPhase = _String._Height / _Length;
		_Drop = false;
		_Widget.GetComponent<Collider2D>().enabled = false;
	}
}
