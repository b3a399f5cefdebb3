/*
 * Each fixed step, sets x to the body's x plus 8 and keeps y and z.
 */
using UnityEngine;

public class CGuyShadow : CInteractionBase
{
	void FixedUpdate ()
	{
		transform.position = CUtils.WithX(  transform.position, _GameLogic._Guy._Body.transform.position.x + 8.0f  );
	}
}
