using UnityEngine;

/// <summary>
/// Randomly phased sway and scale pulse for scenery; each instance starts at a different point so
/// neighbours don't move in step.
/// </summary>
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
		timeOffset = Random.value * 5f;
		
		// Starting sway lies in [-5, 5) degrees on each axis.
		swayValX = Random.value * 10f - 5f;
		swayValY = Random.value * 10f - 5f;
	}
	

	void Update ()
	{		
		// Max(1.3, ...) always wins over Min(0.8, sin) (at most 0.8), so clamp is always 1.3 and
		// the scale stays fixed at x = -1.32, y = 1.32.
		float clamp = Mathf.Max(1.3f, Mathf.Min(0.8f, Mathf.Sin ((Time.time + timeOffset) / 4f)));
		Vector3 sc = transform.localScale;
		// The negative x mirrors the object horizontally.
		sc.x = -(0.8f + 0.4f * clamp);
		sc.y = 0.8f + 0.4f * clamp;
		transform.localScale = sc;
		
		// Moves 2.5 degrees per second; X turns around at +/-15, Y at +/-5.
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
		
		if (goY && swayValY >= range)
		{
			goY = false;
		}
		else if (!goY && swayValY <= -range)
		{
			goY = true;
		}
		
		transform.localRotation = Quaternion.Euler (swayValX, swayValY, swayValX);
	}
}
