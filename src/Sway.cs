/*
 * Rocks the object back and forth about its local X and Z axes at 8 degrees per second, keeping
 * its current Y angle.
 */
using UnityEngine;
using System;

public class Sway : MonoBehaviour {
	private const float range = 10f;
	public float swayValX;
	public float swayValY;
	private bool goX = true;
	private bool goY = true;

	void Start () {
		// A random start between -10 and 10 gives each object its own starting phase.
		swayValX = UnityEngine.Random.value * 20 - range;
		swayValY = UnityEngine.Random.value * 20 - range;
	}
	
	void FixedUpdate () {

		float zspeed = Mathf.Min(1, TorvonoEngine.speed.z);
		swayValX += Time.deltaTime * (goX ? 8f : -8f);
		// The X bound shrinks with world speed: at speed.z 0.5 it swings between -5 and 5, and
		// from speed 1 up it caps at ±10.
		if (goX && swayValX >= range * zspeed) {
			goX = false;
		} else if (!goX && swayValX <= -range * zspeed) {
			goX = true;
		}


		swayValY += Time.deltaTime * (goY ? 8f : -8f);
		if (goY && swayValY >= range) {
			goY = false;
		} else if (!goY && swayValY <= -range) {
			goY = true;
		}

		transform.localRotation = Quaternion.Euler(swayValX, transform.localEulerAngles.y, swayValY);
	}
}
