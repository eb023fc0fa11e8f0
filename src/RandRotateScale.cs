/*
 * Randomizes an object once at Start. It can turn the object to a random heading about y, and it
 * can set random x and z scales between 0.4 and 1.4 while keeping y.
 */
using UnityEngine;

public class RandRotateScale : MonoBehaviour
{
	public bool changeRotation = false;
	public bool changeScale = false;
	
	// Use this for initialization
	void Start ()
	{
		if (changeRotation)
		{
			Quaternion rot = transform.rotation;
			rot = Quaternion.EulerAngles (0f, Random.value * 360f, 0f);
			transform.rotation = rot;
		}
		
		if (changeScale)
		{
			Vector3 sc = transform.localScale;
			sc.x = Random.value * 1.0f + 0.4f;
			sc.z = Random.value * 1.0f + 0.4f;
			transform.localScale = sc;
		}
	}
}
