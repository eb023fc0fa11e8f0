/*
 * Rocks a stage-map object on each physics step. Its x and z angles ramp back and forth between
 * limits while its current y angle is kept.
 */
using UnityEngine;

public class Sway_StageMap : MonoBehaviour
{
	private const float range = 3f;
	private const float rate = 0.8f;

	public float swayValX;
	public float swayValY;
	
	private bool goX = true;
	private bool goY = true;
	
	
	void Start ()
	{		
		swayValX = Random.value * 6f - 3f;
		swayValY = Random.value * 6f - 3f;
	}
	
	
	void FixedUpdate ()
	{
		float mod = 6f;
		
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so x moves 0.8 degrees per second.
		// It turns at ±18 (range × 6), so one swing takes 45 seconds.
		swayValX += Time.deltaTime * (goX ? rate : -rate);
		
		if (goX && swayValX >= range * mod)
		{
			goX = false;
		}
		else if (!goX && swayValX <= -range * mod)
		{
			goX = true;
		}
		
		swayValY += Time.deltaTime * (goY ? rate : -rate);
		
		// The second value turns at ±3, a 7.5-second swing, and is applied as the z angle.
		if (goY && swayValY >= range)
		{
			goY = false;
		}
		else if (!goY && swayValY <= -range)
		{
			goY = true;
		}
		
		// The current y angle is kept, so the object holds its heading while it sways.
		transform.localRotation = Quaternion.Euler (swayValX, transform.localEulerAngles.y, swayValY);
	}
}
