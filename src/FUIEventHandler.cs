/*
 * Serializable pairing of a target GameObject with a method name to message.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FUIEventHandler
{
	public GameObject	_Target;
	public string		_Method;
}
