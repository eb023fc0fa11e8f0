/*
 * Pops a UI element open each time it is enabled. It first sets the scale to zero. After
 * animationDelay, it grows x and y linearly back to the scale captured on the first enable. It
 * uses unscaled time, so the animation still runs when Time.timeScale is zero.
 */
using UnityEngine;

public class AnimateUI_Expand : MonoBehaviour
{
	public float animationDelay = 0f;
	public float animationTime = 0.4f;
	
	private static Vector3 zeroScale = new Vector3(0f,0f,0f);
	
	private bool hasInitialized = false;
	
	private float timeEnabled;
	
	private float timeStart;
	private float timeEnd;
	
	private Vector3 initialScale;
	
	private bool isAnimating = false;
	
	void OnEnable ()
	{
		// The scale is captured only once, so a later enable never records a zero or half-grown
		// scale as the target.
		if (!hasInitialized)
		{
			initialScale = transform.localScale;
			hasInitialized = true;
		}
		
		timeEnabled = Time.unscaledTime;
		timeStart = timeEnabled + animationDelay;
		timeEnd = timeStart + animationTime;
		isAnimating = true;
		
		transform.localScale = zeroScale;
	}
	
	void Update ()
	{
		if (isAnimating)
		{
			if (Time.unscaledTime < timeEnd && Time.unscaledTime >= timeStart)
			{
				// sc is the fraction of animationTime already elapsed; with 0.4 s and 0.1 s left,
				// sc = 1 - 2.5 × 0.1 = 0.75. z stays at zero until the final restore.
				float sc = 1f - (1f / animationTime * (timeEnd - Time.unscaledTime));
				
				Vector3 vec = transform.localScale;
				vec.x = sc * initialScale.x;
				vec.y = sc * initialScale.y;
				
				transform.localScale = vec;
			}
			else if (Time.unscaledTime >= timeEnd)
			{
				isAnimating = false;
				transform.localScale = initialScale;
			}
		}
	}
}
