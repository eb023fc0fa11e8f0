/*
 * Gives an object a slow breathing pulse and a rocking sway. Each frame it sets the x and y scale
 * from a time-offset sine wave, then rotates the object by angles that ramp back and forth between
 * fixed limits.
 */
using UnityEngine;

public class AnimateObject_Bubbley : MonoBehaviour
{
	private const float range = 5f;
	
	private Vector3 initialScale;
	private Quaternion initialRotation;
	private float timeOffset;

	public float swayValX;
	public float swayValY;
	
	private bool goX = true;
	private bool goY = true;
	
	
	void Start ()
	{
		initialScale = transform.localScale;
		initialRotation = transform.localRotation;
		// A random phase of 0 to 5 seconds keeps copies of this object from pulsing in step.
		timeOffset = Random.value * 5f;
		
		swayValX = Random.value * 10f - 5f;
		swayValY = Random.value * 10f - 5f;
	}
	

	void Update ()
	{		
		// The sine is clamped to 0.8..1.3 (it never passes 1), so the scale pulses between 1.12
		// and 1.2.
		float clamp = Mathf.Max(0.8f, Mathf.Min(1.3f, Mathf.Sin ((Time.time + timeOffset) / 4f)));
		Vector3 sc = transform.localScale;
		// The x scale is negated, so the object is mirrored on x while it pulses by the same
		// amount as y.
		sc.x = -(0.8f + 0.4f * clamp);
		sc.y = 0.8f + 0.4f * clamp;
		transform.localScale = sc;
		
		// Moves 2.5 degrees per second and turns at ±15 (range times 3), so one swing from 15 to
		// -15 takes 12 seconds.
		swayValX += Time.deltaTime * (goX ? 5f : -5f) / 2f;
	
		if (goX && swayValX >= range *3)
		{
			goX = false;
		}
		else if (!goX && swayValX <= -range *3)
		{
			goX = true;
		}
		
		swayValY += Time.deltaTime * (goY ? 5f : -5f) / 2f;
		
		// The y sway turns at ±5, so one swing takes 4 seconds.
		if (goY && swayValY >= range)
		{
			goY = false;
		}
		else if (!goY && swayValY <= -range)
		{
			goY = true;
		}
		
		// swayValX drives both the x and z angles.
		transform.localRotation = Quaternion.Euler (swayValX, swayValY, swayValX);
	}
}
